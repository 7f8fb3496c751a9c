// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): where a
// recording is stored.
namespace Perception.ILO.Engine
{
    public enum CtrlDiskLocation
    {
        CDLDefault = 0,
        Online = 1,
        ltMainFrameServer = 2,
        ltMainFrameClient = 3,
        CTRL_DISK_LOCATION_PC = 4,
        CTRL_DISK_LOCATION_MF = 5,
        CTRL_DISK_LOCATION_MF_LOCAL = 6,
        /// <summary>Stored in memory, up to its size.</summary>
        MemoryLimitStore = 7,
    }
}
