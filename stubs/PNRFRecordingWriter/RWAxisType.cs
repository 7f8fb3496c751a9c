// Stand-in for the recording writer COM type library (PNRFRecordingWriter) type RWAxisType.
namespace PNRFRecordingWriter
{
    public enum RWAxisType
    {
        rwAxisType_NORMAL = 0,
    }
}
