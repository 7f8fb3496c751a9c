// Stand-in for the recording writer COM type library (PNRFRecordingWriter) coclass interface RWRecorder.
namespace PNRFRecordingWriter
{
    public interface RWRecorder : IRWRecorder
    {
    }
}
