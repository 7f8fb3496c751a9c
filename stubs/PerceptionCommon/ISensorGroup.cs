// Stand-in for the engine's COM type library PerceptionCommon: the interface ISensorGroup with the members the program uses.
namespace PerceptionCommon
{
    public interface ISensorGroup
    {
        void Dispose();
        int GroupIndex { get; set; }
        ISensorGroups Groups { get; }
        string Name { get; set; }
        ISensorGroup Parent { get; set; }
        long PositionIndex { get; set; }
        ISensorDatabase SensorDatabase { get; set; }
        ISensors Sensors { get; }
        GroupStatusMask Status { get; }
        string UniqueName { get; }
    }
}
