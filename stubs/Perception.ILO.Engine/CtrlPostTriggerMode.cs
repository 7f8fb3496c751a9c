// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): when a recording stops
// after its trigger.
namespace Perception.ILO.Engine
{
    public enum CtrlPostTriggerMode
    {
        Off = 0,
        Immediately = 1,
        AtEachTrigger = 2,
        AtStopTrigger = 3,
        PrePostImmediate = 4,
        PrePostUntilPostEnd = 5,
        InactivePostTrigger = Off,
        NoTrigger = 6,
    }
}
