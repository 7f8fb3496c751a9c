// Stand-in for the engine's COM type library RecordingInterface: DataSourceSelect, the kind of data a
// sweep holds.
namespace RecordingInterface
{
    public enum DataSourceSelect
    {
        dsPreview = 0,
        TriggerImported = 1,
    }
}
