// Stand-in for the recording writer COM type library (PNRFRecordingWriter) interface IRWContinuousSegment.
namespace PNRFRecordingWriter
{
    public interface IRWContinuousSegment
    {
        void SetInfo(double startTime, double frequency, int firstSample, int sweeps, double preTrigger, double postTrigger,
            double triggerTime, int flags, int reserved1, int reserved2);

        /// <summary>Writes samples of the channel with the index (1-based); variable continuous: time and value pairs.</summary>
        void WriteData(int channelIndex, object data);
    }
}
