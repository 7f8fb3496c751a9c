// Stand-in for the recording writer COM type library (PNRFRecordingWriter) interface IRWRecorder.
namespace PNRFRecordingWriter
{
    public interface IRWRecorder
    {
        void SetInfo(string name, string description);
        void SetStorageInfo(int sweeps, int sweepOffset, RWStorageMode storageMode);
        IRWContinuousSegment AddContinuousSegment();
        IRWChannelBase AddChannelEx(string name, RWChannelType channelType, RWDataType dataType);
    }
}
