using Perception.CommonApi.APIWrapper.Interfaces.Enums;

namespace Perception.CommonApi.APIWrapper.Interfaces
{
    /// <summary>
    /// A QuantumX device.
    /// </summary>
    public interface IQXDevice : IDevice
    {
        /// <summary>
        /// Adds read-only module details to IDevice; Reboot is the only operation it adds.
        /// </summary>
        string ModuleLabel { get; }
        string Extension { get; }
        string Revision { get; }
        EDataRateDomainType DataRateDomain { get; }
        ESyncModeType SyncMode { get; }
        string HardwareVersion { get; }

        void Reboot();
    }
}
