// Stand-in for the engine's COM type library (Perception.ILO.Engine): the enumeration CtrlChannelSensorType with the members the program uses.
namespace Perception.ILO.Engine
{
    public enum CtrlChannelSensorType
    {
        CST_OnlyChannelSensor = 1,
        RawInput = 2,
        Unknown = 3,
    }
}
