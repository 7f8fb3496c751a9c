// Stand-in for the recording writer COM type library (PNRFRecordingWriter) interface IRWGroup.
namespace PNRFRecordingWriter
{
    public interface IRWGroup
    {
        void AddRecorder(IRWRecorder recorder);
    }
}
