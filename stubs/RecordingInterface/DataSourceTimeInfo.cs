// Stand-in for the engine's COM type library RecordingInterface: how a data source's samples are
// spaced in time.
namespace RecordingInterface
{
    public enum DataSourceTimeInfo
    {
        efixedInterval = 0,
        /// <summary>Samples at increasing times of their own (e.g. one per cycle).</summary>
        Cyclic_Incremental = 1,
    }
}
