// Stand-in for the engine's COM type library (Perception.ILO.Engine): the enumeration CtrlGroupCapabilities with the members the program uses.
namespace Perception.ILO.Engine
{
    public enum CtrlGroupCapabilities
    {
        ccAvailableSamplingSpeeds = 1,
    }
}
