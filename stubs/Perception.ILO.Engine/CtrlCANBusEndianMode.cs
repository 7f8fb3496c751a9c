// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): CAN byte orders.

namespace Perception.ILO.Engine
{
    public enum CtrlCANBusEndianMode
    {
        CtrlCANBusEndianMode_Intel = 0,
        CtrlCANBusEndianMode_Motorola = 1
    }
}
