// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): whether a mainframe's
// storage may be reached from the PC.
namespace Perception.ILO.Engine
{
    public enum CtrlMainframeRemoteAccessMode
    {
        CTRL_MAINFRAME_REMOTE_ACCESS_DISABLED = 0,
        CTRL_MAINFRAME_REMOTE_ACCESS_ENABLED = 1,
    }
}
