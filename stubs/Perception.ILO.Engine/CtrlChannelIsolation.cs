// Stand-in for the engine's COM type library (Perception.ILO.Engine): the enumeration CtrlChannelIsolation with the members the program uses.
namespace Perception.ILO.Engine
{
    public enum CtrlChannelIsolation
    {
        eCapabilityNotSet = 1,
    }
}
