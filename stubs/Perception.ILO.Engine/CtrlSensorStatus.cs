// Stand-in for the engine's COM type library (Perception.ILO.Engine): the enumeration CtrlSensorStatus with the members the program uses.
namespace Perception.ILO.Engine
{
    public enum CtrlSensorStatus
    {
        CSS_OK = 1,
        CtrlSensorStatus_Unknown = 2,
        StoringEnabled = 3,
    }
}
