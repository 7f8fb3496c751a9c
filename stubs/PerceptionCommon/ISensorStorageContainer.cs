// Stand-in for the engine's COM type library PerceptionCommon: the interface ISensorStorageContainer with the members the program uses.
namespace PerceptionCommon
{
    public interface ISensorStorageContainer
    {
        SensorLocationType SensorLocationType { get; }
        void OpenStorageContainer(string location, bool readOnly);
        void AddGroup(ISensorGroup group);
        void RemoveSensor(ISensor sensor);
    }
}
