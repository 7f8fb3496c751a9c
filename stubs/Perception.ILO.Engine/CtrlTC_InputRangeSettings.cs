// Stand-in for the engine's COM type library (Perception.ILO.Engine): the enumeration CtrlTC_InputRangeSettings with the members the program uses.
namespace Perception.ILO.Engine
{
    [System.Flags]
    public enum CtrlTC_InputRangeSettings
    {
        TC_InputRange_Span = 1,
        TC_InputRange_UpperLower = 2,
        UpperValue = 4,
        Write = 8,
    }
}
