// Stand-in for the engine's COM type library (Perception.ILO.Engine): the enumeration CtrlChannelTriggerMode with the members the program uses.
namespace Perception.ILO.Engine
{
    public enum CtrlChannelTriggerMode
    {
        CTM_Automatic = 1,
        ComparatorTrigger = 2,
        CtrlChannelTriggerMode_Default = 3,
    }
}
