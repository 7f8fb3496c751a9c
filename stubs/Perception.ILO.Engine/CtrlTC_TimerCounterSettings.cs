// Stand-in for the engine's COM type library (Perception.ILO.Engine): the enumeration CtrlTC_TimerCounterSettings with the members the program uses.
namespace Perception.ILO.Engine
{
    [System.Flags]
    public enum CtrlTC_TimerCounterSettings
    {
        DeBouncerFilterTime = 1,
        MeasuringTime = 2,
        SignalInvert = 4,
        TC_TimerCounter_AngleAtReference = 8,
        TC_TimerCounter_DebounceFilterTime = 16,
        TC_TimerCounter_Mode = 32,
    }
}
