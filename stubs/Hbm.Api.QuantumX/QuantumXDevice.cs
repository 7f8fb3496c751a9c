// Stand-in for the vendor device API type QuantumXDevice (Hbm.Api.QuantumX): only the members the API wrapper calls; values are what a test or a start setting gives it.
using Hbm.Api.Common.Entities;
using Hbm.Api.Common.Entities.Devices;
using Hbm.Api.Common.Enums;

namespace Hbm.Api.QuantumX
{
    public class QuantumXDevice : Device
    {
        public QuantumXDevice(string uniqueID) : base(uniqueID)
        {
            AdditionalFeatures = new DeviceFeatures(this);
        }

        /// <summary>
        /// Request timeout in milliseconds.
        /// </summary>
        public int Timeout { get; set; }

        public string ModuleLabel { get; set; }

        public string Extension { get; set; }

        public string Revision { get; set; }

        public string HardwareVersion { get; set; }

        public SyncModeType SyncMode { get; set; }

        public DeviceFeatures AdditionalFeatures { get; private set; }
    }
}
