// Stand-in for the engine's COM type library (Perception.ILO.Engine): the enumeration CtrlLinkStatus with the members the program uses.
namespace Perception.ILO.Engine
{
    public enum CtrlLinkStatus
    {
        CTRLLINK_Offline = 1,
    }
}
