// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): where a
// recording is stored.
namespace Perception.ILO.Engine
{
    public enum CtrlDiskLocation
    {
        CDLDefault = 0,
        Online = 1,
    }
}
