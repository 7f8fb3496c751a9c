// Stand-in for the engine's COM type library (Perception.ILO.Engine): the enumeration CtrlChannelFilterMode with the members the program uses.
namespace Perception.ILO.Engine
{
    public enum CtrlChannelFilterMode
    {
        None = 0,
    }
}
