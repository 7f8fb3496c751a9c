// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): CAN bus modes.

namespace Perception.ILO.Engine
{
    public enum CtrlCANBusMode
    {
        CtrlCANBusMode_CAN = 0,
        CtrlCANBusMode_CANFD = 1
    }
}
