// Stand-in for the recording writer COM type library (PNRFRecordingWriter) type RWDataType: the sample data type
// of a channel (flag bits with the size in bytes).
namespace PNRFRecordingWriter
{
    public enum RWDataType
    {
    }
}
