// Stand-in for the engine's COM type library (Perception.ILO.Engine): the enumeration CtrlChPowerStatus with the members the program uses.
namespace Perception.ILO.Engine
{
    public enum CtrlChPowerStatus
    {
        CHPOWER_ERROR = 1,
    }
}
