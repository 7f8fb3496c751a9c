// Stand-in for the engine's COM type library RecordingInterface: how a data source's samples are
// spaced in time.
namespace RecordingInterface
{
    public enum DataSourceTimeInfo
    {
        efixedInterval = 0,
    }
}
