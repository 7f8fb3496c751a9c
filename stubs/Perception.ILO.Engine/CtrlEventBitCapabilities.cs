// Stand-in for the engine's COM type library (Perception.ILO.Engine): the enumeration CtrlEventBitCapabilities with the members the program uses.
namespace Perception.ILO.Engine
{
    public enum CtrlEventBitCapabilities
    {
        None = 0,
    }
}
