// Stand-in for the recording writer COM type library (PNRFRecordingWriter) type RWChannelType: the values the drivers
// and the system channels use.
namespace PNRFRecordingWriter
{
    /// <summary>
    /// How a channel's samples are recorded: at a fixed interval, or each with its own time.
    /// </summary>
    public enum RWChannelType
    {
        ChannelType_Analog,
        ChannelType_Message,
        rwChannelType_NORMALIZED
    }
}
