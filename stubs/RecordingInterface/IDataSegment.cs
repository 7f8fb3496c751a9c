// Stand-in for the engine's COM type library RecordingInterface: one continuous stretch of samples of a data source.
namespace RecordingInterface
{
    public interface IDataSegment
    {
        /// <summary>Limits the display of the segment's values starts with.</summary>
        void DisplayRange(out double displayFrom, out double displayTo);
        /// <summary>ResultCount samples from the 1-based FirstSample on (a double[] for numeric data).</summary>
        void Waveform(int FirstSample, int ResultCount, out object Data);
        /// <summary>
        /// ResultCount results from the 1-based FirstSample on, each of `reduction` samples; DS_MIN_MAX gives a
        /// double[2, ResultCount] of their minimum (index 0) and maximum (index 1).
        /// </summary>
        void Waveform(DataSourceResultType ResultType, int FirstSample, int ResultCount, int reduction, out object Data);
        /// <summary>As Waveform, with the time of each value (double[] each, of the same length).</summary>
        void WaveformWithTimes(DataSourceResultType ResultType, int FirstSample, int ResultCount, int reduction, out object Data, out object Times);
        /// <summary>The time of the first and the last sample, the time between two samples (0 where not equally spaced) and their number.</summary>
        void XRange(out double xFrom, out double xTo, out double xStep, out int numberOfSamples);
        /// <summary>How the segment follows the one before it.</summary>
        SegmentRelation RelationToPrevious { get; }
        /// <summary>Time between two samples.</summary>
        double SampleInterval { get; }
        /// <summary>The time of the segment's first sample.</summary>
        double Start { get; }
        /// <summary>The number of samples in the segment.</summary>
        int NumberOfSamples { get; }
    }
}
