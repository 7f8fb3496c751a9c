// Stand-in for the engine's COM type library RecordingInterface: the status of a data source.
namespace RecordingInterface
{
    public enum DataSourceStatus
    {
        eOperational = 0,
    }
}
