// Stand-in for the engine's COM type library (Perception.ILO.Engine): the enumeration CtrlRecorderOption with the members the program uses.
namespace Perception.ILO.Engine
{
    public enum CtrlRecorderOption
    {
        Advanced_Option = 1,
    }
}
