// Stand-in for the engine's COM type library RecordingInterface: what a segment's waveform read returns.
namespace RecordingInterface
{
    public enum DataSourceResultType
    {
        /// <summary>For each group of `reduction` samples their minimum and maximum: a double[2, count].</summary>
        DS_MIN_MAX = 1,
    }
}
