// Stand-in for the recording writer COM type library (PNRFRecordingWriter) interface IRWMainframe.
namespace PNRFRecordingWriter
{
    public interface IRWMainframe
    {
        void SetRecordingTime(int year, int dayOfYear, int secondOfDay);
        void SetInfo(string name, string type, string serialNumber);
        RWRecorder AddRecorder(string name);
    }
}
