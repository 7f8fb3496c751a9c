// Stand-in for the engine's COM type library (Perception.ILO.Engine): the enumeration CtrlExternalInputBehavior with the members the program uses.
namespace Perception.ILO.Engine
{
    public enum CtrlExternalInputBehavior
    {
        ExtInputRising = 1,
    }
}
