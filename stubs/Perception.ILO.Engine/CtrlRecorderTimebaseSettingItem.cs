// Stand-in for the engine's COM type library (Perception.ILO.Engine): the enumeration CtrlRecorderTimebaseSettingItem with the members the program uses.
namespace Perception.ILO.Engine
{
    [System.Flags]
    public enum CtrlRecorderTimebaseSettingItem
    {
        ctfHigh = 1,
    }
}
