/*
 * Wraps a QuantumX device, exposing identity strings, data rate domain and sync mode as read-only
 * properties, and offers a reboot. Each property reads the vendor device under
 * APILockingHelper.Lock, traces the value with Logger.LogAPICall and converts vendor enums by
 * numeric cast. Reboot uses the facade's Connect and Disconnect when the device is not already
 * connected.
 */
using Perception.CommonApi.APIWrapper;
using Perception.CommonApi.APIWrapper.Helpers;
using Perception.CommonApi.APIWrapper.Interfaces;
using Hbm.Api.Common.Entities.Problems;
using Hbm.Api.QuantumX;
using Perception.Win32.Helpers;
using System;
using System.Collections.Generic;
using Hbm.Api.Common;
using Hbm.Api.Common.Entities;
using Hbm.Api.Common.Enums;
using Perception.CommonApi.APIWrapper.Interfaces.Enums;

namespace Perception.CommonApi.APIWrapper.QuantumX
{
    class WQXDevice : WDevice, IQXDevice
    {
        public WQXDevice(ICommonApiFacade facade, Hbm.Api.Common.Entities.Device device) : base(facade, device)
        {
            // The 'as' cast expects a QuantumXDevice; any other device type makes the Timeout
            // assignment throw NullReferenceException.
            QuantumXDevice qxDevice = device as QuantumXDevice;
            qxDevice.Timeout = 60000; // request timeout long enough to allow firmware flash
            Logger.LogAPICall("SET: QuantumXDevice.Timeout = ", new object[] { 60000 });
        }

        /// <summary>
        /// Gives null when m_device is not a QuantumXDevice, but in that case construction would
        /// already have thrown.
        /// </summary>
        private QuantumXDevice QXDevice
        {
            get
            {
                return m_device as QuantumXDevice;
            }
        }

        public string ModuleLabel
        {
            get
            {
                using (APILockingHelper.Lock)
                {
                    string ret = QXDevice.ModuleLabel;
                    Logger.LogAPICall("GET: QuantumXDevice.ModuleLabel = ", new object[] { ret });
                    return ret;
                }
            }
        }

        public string Extension
        {
            get
            {
                using (APILockingHelper.Lock)
                {
                    string ret = QXDevice.Extension;
                    Logger.LogAPICall("GET: QuantumXDevice.Extension = ", new object[] { ret });
                    return ret;
                }
            }
        }

        public string Revision
        {
            get
            {
                using (APILockingHelper.Lock)
                {
                    string ret = QXDevice.Revision;
                    Logger.LogAPICall("GET: QuantumXDevice.Revision = ", new object[] { ret });
                    return ret;
                }
            }
        }

        /// <summary>
        /// The whole sequence holds the API lock, so no other wrapped call runs between connecting,
        /// rebooting and disconnecting. If Connect returns false, the reboot is still attempted.
        /// </summary>
        public void Reboot()
        {
            using (APILockingHelper.Lock)
            {
                //This is a bit unclean. Danger is to forget shutdown in case of Exceptions
                bool bJustConnectedForReboot = false;
                try
                {
                    bool bConnected = m_device.IsConnected;
                    Logger.LogAPICall("GET: Device.IsConnected = ", new object[] { bConnected });

                    List<Problem> problems;
                    // Short-circuit: Connect runs only when the device is not connected. The flag
                    // becomes true only if that connect succeeded, so a connection the caller
                    // opened is left in place.
                    if(!bConnected && m_facade.Connect(m_device, out problems))
                    {
                        //only set when connected successfully
                        bJustConnectedForReboot = true;
                    }

                    QXDevice.AdditionalFeatures.Reboot();
                    Logger.LogAPICall("CALL: QuantumXDevice.AdditionalFeatures.Reboot() ", new object[] { });
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);
                    // Rethrown with 'throw;', which keeps the original stack trace. The disconnect
                    // below runs only when the try block completes.
                    throw;
                }

                // Disconnects only a connection this method opened itself.
                if(bJustConnectedForReboot)
                {
                    m_facade.Disconnect(m_device);
                }
            }
        }

        public EDataRateDomainType DataRateDomain
        {
            get
            {
                using (APILockingHelper.Lock)
                {
                    DataRateDomainType enumVal = m_device.DataRateDomain;
                    Logger.LogAPICall("GET: Device.DataRateDomain = ", new object[] { enumVal });
                    // Read from the generic Device base rather than the QuantumX type, then cast
                    // by numeric value to the wrapper enum paired in EnumHelper.
                    return (EDataRateDomainType)enumVal;
                }
            }
        }

        public ESyncModeType SyncMode
        {
            get
            {
                using (APILockingHelper.Lock)
                {
                    // Read through the QuantumX-specific property and cast by numeric value to the
                    // wrapper enum paired in EnumHelper.
                    SyncModeType enumVal = QXDevice.SyncMode;
                    Logger.LogAPICall("GET: QuantumXDevice.SyncMode = ", new object[] { enumVal });
                    return (ESyncModeType)enumVal;
                }
            }
        }

        public string HardwareVersion
        {
            get
            {
                using(APILockingHelper.Lock)
                {
                    string strVal = QXDevice.HardwareVersion;
                    Logger.LogAPICall("GET: QuantumXDevice.HardwareVersion = ", new object[] { strVal });
                    return strVal;
                }
            }
        }
    }
}
