// Stand-in for the engine's COM type library (Perception.ILO.Engine): the enumeration CtrlChannelSensorSettingItem with the members the program uses.
namespace Perception.ILO.Engine
{
    [System.Flags]
    public enum CtrlChannelSensorSettingItem
    {
        CSSI_DataSource = 1,
        CSSI_Name = 2,
        Name = 4,
        SensorDataSource = 8,
        Sensor_Setting_SensorDataSource = 16,
        Sensor_Setting_SensorName = 32,
    }
}
