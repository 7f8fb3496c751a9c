// Stand-in for the engine's COM type library (Perception.ILO.Engine): the enumeration CtrlDirection with the members the program uses.
namespace Perception.ILO.Engine
{
    public enum CtrlDirection
    {
        DIR_INPUT = 1,
        DIR_OUTPUT = 2,
    }
}
