// Stand-in for the engine's COM type library PerceptionCommon: the interface ISensorManager with the members the program uses.
namespace PerceptionCommon
{
    public interface ISensorManager
    {
        bool BulkChanges { get; set; }
        void AddSensor(ISensor Sensor);
        ISensor CreateSensor(SensorType type);
    }
}
