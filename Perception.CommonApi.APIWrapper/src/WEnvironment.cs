/*
 * Passes scanning, IP changes and data-acquisition calls to an ICommonApiFacade, each under
 * APILockingHelper.Lock. Scan turns the API devices into IDevice wrappers, wrapping only QuantumX
 * devices, and the DAQ methods add fixed settings before calling the facade.
 */
using System.Collections.Generic;
using Hbm.Api.Common;
using Hbm.Api.Common.Entities;
using Hbm.Api.Common.Entities.Problems;

using Perception.CommonApi.APIWrapper.Interfaces;
using Perception.CommonApi.APIWrapper.QuantumX;
using Perception.CommonApi.APIWrapper.Helpers;
using Perception.Win32.Helpers;
using Hbm.Api.QuantumX;

namespace Perception.CommonApi.APIWrapper
{
    internal class WEnvironment
    {
        ICommonApiFacade _facade = null;
        public WEnvironment(ICommonApiFacade facade)
        {
            _facade = facade;
        }

        /// <summary>
        /// How long a scan waits for devices to answer, in ms.
        /// </summary>
        public int ScanReplyWaitTime { get; set; }

        /// <summary>
        /// Switches the vendor's trace log on (Trace level) when set.
        /// </summary>
        public bool UseTraceLog
        {
            get { return m_bUseTraceLog; }
            set
            {
                m_bUseTraceLog = value;
                // Only true starts trace logging (Log4Net, Trace level); setting false just stores
                // the flag.
                if (value)
                {
                    Hbm.Api.Logging.LogManager.Start(Hbm.Api.Logging.Enums.LoggingFramework.Log4NetLogger, Hbm.Api.Logging.Enums.LogLevel.Trace, "");
                }
            }
        }
        private bool m_bUseTraceLog;

        /// <summary>
        /// Given to PrepareDaq: a 1000 ms buffer timeout and at most one concurrent thread.
        /// </summary>
        private const int DAQ_BUFFER_TIMEOUT_IN_MS = 1000;
        private const int DAQ_MAX_CONCURRENT_THREADS = 1;

        public bool changeIpAdress(IDevice device, bool usesDHCP, string ipAdress, string subnetMask)
        {
            using (APILockingHelper.Lock)
            {
                // device must be a WDevice; its API Device is handed to the facade.
                return _facade.changeIPAdress((device as WDevice).apiDevice, usesDHCP, ipAdress, subnetMask);
            }
        }

        public void PrepareDaq()
        {
            using (APILockingHelper.Lock)
            {
                _facade.PrepareDaq(DAQ_BUFFER_TIMEOUT_IN_MS, DAQ_MAX_CONCURRENT_THREADS);
            }
        }

        public double StartDaq()
        {
            using (APILockingHelper.Lock)
            {
                // Acquisition always starts in Auto mode; the facade's double result is returned
                // as is.
                return _facade.StartDaq(Hbm.Api.Common.Enums.DataAcquisitionMode.Auto);
            }
        }

        public void StopDaq()
        {
            using (APILockingHelper.Lock)
            {
                _facade.StopDaq();
            }
        }

        public void FillMeasurementValues()
        {
            using (APILockingHelper.Lock)
            {
                _facade.FillMeasurementValues();
            }
        }

        /// <summary>
        /// Seconds since 2000-01-01 UTC at which the running measurement started.
        /// </summary>
        public double MeasurementStartUTCTime()
        {
            using (APILockingHelper.Lock)
            {
                return _facade.MeasurementStartUTCTime;
            }
        }

        public List<IDevice> Scan()
        {
            using (APILockingHelper.Lock)
            {
                List<IDevice> devices = new List<IDevice>();

                try
                {
                    List<Device> apiDevices = _facade.Scan();
                    // QuantumX devices become WQXDevice wrappers; any other device is logged as a
                    // NotImplementedException and left out.
                    foreach (Device d in apiDevices)
                    {
                        if (d is QuantumXDevice)
                        {
                            devices.Add(new WQXDevice(_facade, d));
                        }
                        else
                        {
                            Logger.LogException(new System.NotImplementedException()); // only QX implementation so far
                        }
                    }
                }
                catch (System.Exception e) { Logger.LogException(e); }
                // If the scan throws, the error is logged and the devices wrapped so far are
                // returned, possibly none.
                return devices;
            }
        }
    }
}
