// Stand-in for the recording writer COM type library (PNRFRecordingWriter) interface IRWChannelBase.
namespace PNRFRecordingWriter
{
    public interface IRWChannelBase
    {
        void SetInfo(string name, string units, string description);
        void SetColors(int color, int secondColor);
        void AddVNorm(int index, int axisType, double startTime, double offset, int multiplier, double fromValue, double toValue,
            double fromNorm, double toNorm, double displayFrom, double displayTo);
    }
}
