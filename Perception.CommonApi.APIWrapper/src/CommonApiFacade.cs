using System;
using System.Collections.Generic;
using Hbm.Api.Common;
using Hbm.Api.Common.Entities;
using Hbm.Api.Common.Entities.Problems;
using Hbm.Api.Common.Entities.Signals;
using Hbm.Api.Common.Enums;
using Perception.CommonApi.APIWrapper.Helpers;

namespace Perception.CommonApi.APIWrapper
{
    /// <summary>
    /// ICommonApiFacade over the vendor's environment and one measurement at a time. The
    /// measurement is created by the first signal added, or by CreateMeasurement.
    /// </summary>
    internal class CommonApiFacade : ICommonApiFacade
    {
        /// <summary>
        /// Null while there is no measurement; every member checks for that.
        /// </summary>
        private DaqEnvironment m_environment;
        private DaqMeasurement m_measurement;

        public CommonApiFacade(DaqEnvironment environment)
        {
            m_environment = environment;
        }

        public bool Connect(Device device, out List<Problem> problems)
        {
            bool retVal = m_environment.Connect(device, out problems);
            Logger.LogAPICall("CALL: DaqEnvironment.Connect() = ", device.GetUniqueID(), retVal);
            return retVal;
        }

        public void Disconnect(Device device)
        {
            m_environment.Disconnect(device);
            Logger.LogAPICall("CALL: DaqEnvironment.Disconnect() ", device.GetUniqueID());
        }

        public List<Device> Scan()
        {
            List<Device> devices = m_environment.Scan();
            Logger.LogAPICall("CALL: DaqEnvironment.Scan() = ", devices.Count);
            return devices;
        }

        public void CreateMeasurement()
        {
            // Disposes any earlier measurement first, so at most one exists and none is left
            // undisposed.
            CloseMeasurement();
            m_measurement = new DaqMeasurement();
            Logger.LogAPICall("CALL: new DaqMeasurement() ");
        }

        public void CloseMeasurement()
        {
            // Calling it again without a measurement does nothing and logs nothing.
            if (m_measurement != null)
            {
                m_measurement.Dispose();
                m_measurement = null;
                Logger.LogAPICall("CALL: DaqMeasurement.Dispose() ");
            }
        }

        public double MeasurementStartUTCTime
        {
            // Reads 0.0 when there is no measurement.
            get { return m_measurement == null ? 0.0 : m_measurement.StartTimeUtc; }
        }

        public double MeasurementTotalTime
        {
            get { return m_measurement == null ? 0.0 : m_measurement.TotalTime; }
        }

        public void AddSignals(Device device, Signal signal)
        {
            // The first signal added creates the measurement.
            if (m_measurement == null)
            {
                CreateMeasurement();
            }
            m_measurement.AddSignals(device, new List<Signal> { signal });
            Logger.LogAPICall("CALL: DaqMeasurement.AddSignals() ", device.GetUniqueID(), signal.Name);
        }

        public void RemoveSignals(Device device, Signal signal)
        {
            // Without a measurement nothing is removed and nothing is logged.
            if (m_measurement != null)
            {
                m_measurement.RemoveSignals(device, new List<Signal> { signal });
                Logger.LogAPICall("CALL: DaqMeasurement.RemoveSignals() ", device.GetUniqueID(), signal.Name);
            }
        }

        public void FillMeasurementValues()
        {
            if (m_measurement != null)
            {
                m_measurement.FillMeasurementValues();
                Logger.LogAPICall("CALL: DaqMeasurement.FillMeasurementValues() ");
            }
        }

        /// <summary>
        /// Throws when no signal was added, since there is nothing to acquire.
        /// </summary>
        public void PrepareDaq(int bufferTimeout, int maxNumberOfConcurrentDaqThreads)
        {
            if (m_measurement == null)
            {
                throw new InvalidOperationException("PrepareDaq: no signals added to the measurement");
            }
            m_measurement.PrepareDaq(bufferTimeout, maxNumberOfConcurrentDaqThreads);
            Logger.LogAPICall("CALL: DaqMeasurement.PrepareDaq() ", bufferTimeout, maxNumberOfConcurrentDaqThreads);
        }

        public double StartDaq(DataAcquisitionMode acquisitionMode, int syncTimeOut = 5000)
        {
            if (m_measurement == null)
            {
                // Unlike StopDaq, starting without a measurement throws.
                throw new InvalidOperationException("StartDaq: no measurement");
            }
            m_measurement.StartDaq(acquisitionMode, syncTimeOut);
            Logger.LogAPICall("CALL: DaqMeasurement.StartDaq() ", acquisitionMode, syncTimeOut);
            // The start time is read after StartDaq, so it belongs to this run.
            return m_measurement.StartTimeUtc;
        }

        public void StopDaq()
        {
            if (m_measurement != null)
            {
                m_measurement.StopDaq();
                Logger.LogAPICall("CALL: DaqMeasurement.StopDaq() ");
            }
        }

        public bool IsDAQRunning()
        {
            return m_measurement != null && m_measurement.IsDaqRunning;
        }

        public bool changeIPAdress(Device device, bool usesDHCP, string ipAdress, string subnetMask)
        {
            List<Problem> problems;
            // The address and mask are passed on in both modes.
            NetworkSettingsConfiguration config = usesDHCP ? NetworkSettingsConfiguration.Dhcp : NetworkSettingsConfiguration.StaticIp;
            bool retVal = m_environment.ChangeNetworkSettings(device, config, ipAdress, subnetMask, out problems);
            Logger.LogAPICall("CALL: DaqEnvironment.ChangeNetworkSettings() = ", config, ipAdress, subnetMask, retVal);
            // Problems are only logged; the caller sees only the bool.
            Logger.LogProblems(problems);
            return retVal;
        }

        public void UpdateFirmware(string m_strImageFile, Device apiDevice, bool allowFirmwareVersionDowngrade)
        {
            List<Problem> problems;
            m_environment.UpdateFirmware(apiDevice, m_strImageFile, allowFirmwareVersionDowngrade, out problems);
            Logger.LogAPICall("CALL: DaqEnvironment.UpdateFirmware() ", m_strImageFile, allowFirmwareVersionDowngrade);
            // Problems are only logged; the caller gets no result back.
            Logger.LogProblems(problems);
        }
    }
}
