// Stand-in for the engine's COM type library (Perception.ILO.Engine): the enumeration CtrlTimerCounterDeBouncerFilterTime with the members the program uses.
namespace Perception.ILO.Engine
{
    public enum CtrlTimerCounterDeBouncerFilterTime
    {
        CtrlTimerCounterDebouncerFilterTimeOff = 1,
        CtrlTimerCounterDebouncerFilterTime_128Millisec = 2,
        CtrlTimerCounterDebouncerFilterTime_32Millisec = 3,
        CtrlTimerCounterDebouncerFilterTime_512Microsec = 4,
        CtrlTimerCounterDebouncerFilterTime_64Millisec = 5,
        CtrlTimerCounterDebouncerFilterTime_8Microsec = 6,
        CtrlTimerCounterDebouncerFilterTime_8Millisec = 7,
    }
}
