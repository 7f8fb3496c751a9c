// Stand-in for the engine's COM type library (Perception.ILO.Engine): the enumeration CtrlChannelSensorDataSource with the members the program uses.
namespace Perception.ILO.Engine
{
    public enum CtrlChannelSensorDataSource
    {
        CSDS_Spreadsheet = 1,
        CtrlChannelSensorFromCal = 2,
        CtrlChannelSensorFromSensor = 3,
        Sensor = 4,
    }
}
