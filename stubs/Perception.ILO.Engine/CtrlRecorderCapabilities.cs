// Stand-in for the engine's COM type library (Perception.ILO.Engine): the enumeration CtrlRecorderCapabilities with the members the program uses.
namespace Perception.ILO.Engine
{
    public enum CtrlRecorderCapabilities
    {
        None = 0,
    }
}
