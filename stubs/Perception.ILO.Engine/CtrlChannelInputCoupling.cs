// Stand-in for the engine's COM type library (Perception.ILO.Engine): the enumeration CtrlChannelInputCoupling with the members the program uses.
namespace Perception.ILO.Engine
{
    public enum CtrlChannelInputCoupling
    {
        AC = 1,
        DC = 2,
        DCIsolatedSignal = 3,
        FLOATING = 4,
    }
}
