// Stand-in for the engine's driver type library enum PlazaCommunicationStatus (PerceptionDriver COM type library): the values the drivers use.
namespace PerceptionDriver
{
    [System.Flags]
    public enum PlazaCommunicationStatus
    {
        ePCS_NexusNotInit = 0,
        ePCS_CommonErrors = 0x01,
        ePCS_DevicesCommunicationUnsupported = 0x02,
        ePCS_DevicesMultipleMainframesWithName = 0x04,
        ePCS_DevicesWrongIpAddressConfig = 0x08
    }
}
