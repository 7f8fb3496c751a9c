// Stand-in for the recording writer COM type library (PNRFRecordingWriter) interface IRWRecording.
namespace PNRFRecordingWriter
{
    /// <summary>A recording being written: its mainframes and groups.</summary>
    public interface IRWRecording
    {
        IRWMainframe AddMainframe(string name);
        IRWGroup AddGroup(string name);
    }
}
