// Stand-in for the engine's COM type library (Perception.ILO.Engine): the enumeration CtrlEventBitTriggerMode with the members the program uses.
namespace Perception.ILO.Engine
{
    public enum CtrlEventBitTriggerMode
    {
        beEventBitTriggerModeNone = 1,
    }
}
