// Stand-in for the engine's COM type library (Perception.ILO.Engine): the enumeration CtrlTC_TimerCounterPinsSettings with the members the program uses.
namespace Perception.ILO.Engine
{
    [System.Flags]
    public enum CtrlTC_TimerCounterPinsSettings
    {
        TC_Counter_DirectionPinInverted = 1,
    }
}
