// Stand-in for the engine's COM type library RecordingInterface: IDataSegment, one stretch of equally
// spaced samples that IDataSrc.Data returns.
namespace RecordingInterface
{
    public interface IDataSegment
    {
        double StartTime { get; }
        double SampleInterval { get; }
        int NumberOfSamples { get; }
        void Waveform(DataSourceSelect Select, int FirstSample, int NumberOfSamples, int ReductionFactor, out object Data);
    }
}
