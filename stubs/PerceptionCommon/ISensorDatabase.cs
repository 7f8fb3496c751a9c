// Stand-in for the engine's COM type library PerceptionCommon: the interface ISensorDatabase with the members the program uses.
namespace PerceptionCommon
{
    public interface ISensorDatabase
    {
        ISensorStorageContainer DatabaseContainer { get; set; }
        string DisplayName { get; set; }
        ISensorGroup GetGroupByUniqueName(string uniqueGroupName);
        ISensor GetSensorByUniqueName(string uniqueSensorName);
        ISensorGroups Groups { get; }
        string Path { get; set; }
        bool ReadOnly { get; set; }
        string SensorIDName { get; }
        ISensors Sensors { get; }
    }
}
