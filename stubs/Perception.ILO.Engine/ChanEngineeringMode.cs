// Stand-in for the engine's COM type library (Perception.ILO.Engine): the enumeration ChanEngineeringMode with the members the program uses.
namespace Perception.ILO.Engine
{
    public enum ChanEngineeringMode
    {
        eDevEngineeringMode_CLSwitchable = 1,
        eDevEngineeringMode_Counter_IndexForCounting = 2,
    }
}
