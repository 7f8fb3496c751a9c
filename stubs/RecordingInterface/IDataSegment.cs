// Stand-in for the engine's COM type library RecordingInterface: one continuous stretch of samples of a data source.
namespace RecordingInterface
{
    public interface IDataSegment
    {
        /// <summary>Limits the display of the segment's values starts with.</summary>
        void DisplayRange(out double displayFrom, out double displayTo);
        /// <summary>ResultCount samples from the 1-based FirstSample on (a double[] for numeric data).</summary>
        void Waveform(int FirstSample, int ResultCount, out object Data);
        /// <summary>Time between two samples.</summary>
        double SampleInterval { get; }
        /// <summary>The time of the segment's first sample.</summary>
        double Start { get; }
        /// <summary>The number of samples in the segment.</summary>
        int NumberOfSamples { get; }
    }
}
