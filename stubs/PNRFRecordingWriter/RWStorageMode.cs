// Stand-in for the recording writer COM type library (PNRFRecordingWriter) type RWStorageMode.
namespace PNRFRecordingWriter
{
    /// <summary>How a recorder stores its samples; variable continuous: each sample with its own time.</summary>
    public enum RWStorageMode
    {
        rwStorageMode_CONTINUOUS = 0,
        rwStorageMode_VARIABLE_CONTINUOUS = 1,
    }
}
