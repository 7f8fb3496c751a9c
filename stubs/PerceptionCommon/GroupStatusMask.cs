// Stand-in for the engine's COM type library PerceptionCommon: the status flags of a sensor group.
namespace PerceptionCommon
{
    [System.Flags]
    public enum GroupStatusMask
    {
        Closed = 0x1,
        Connected = 0x2,
        Disconnected = 0x4,
        LoadingError = 0x8,
        None = 0,
        Ok = 0x10,
        OutOfRange = 0x20,
        ReadOnly = 0x40,
        Sorted = 0x80,
        IsRemote = 0x100,
    }
}
