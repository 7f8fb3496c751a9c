// Stand-in for the recording writer COM type library (PNRFRecordingWriter) coclass of IRWChannelBase: keeps its
// description, colours and normalization.
namespace PNRFRecordingWriter
{
    public class RWChannelClass : IRWChannelBase
    {
        internal RWChannelClass(string name, RWChannelType channelType, RWDataType dataType)
        {
            Name = name;
            ChannelType = channelType;
            DataType = dataType;
        }

        public string Name { get; private set; }
        public RWChannelType ChannelType { get; private set; }
        public RWDataType DataType { get; private set; }
        public string Units { get; private set; }
        public string Description { get; private set; }
        public int Color { get; private set; }
        /// <summary>The index of the channel's normalization (its samples are written under it); 0 before AddVNorm.</summary>
        public int Index { get; private set; }
        public double DisplayFrom { get; private set; }
        public double DisplayTo { get; private set; }

        public void SetInfo(string name, string units, string description)
        {
            Name = name;
            Units = units;
            Description = description;
        }

        public void SetColors(int color, int secondColor)
        {
            Color = color;
        }

        public void AddVNorm(int index, int axisType, double startTime, double offset, int multiplier, double fromValue, double toValue,
            double fromNorm, double toNorm, double displayFrom, double displayTo)
        {
            Index = index;
            DisplayFrom = displayFrom;
            DisplayTo = displayTo;
        }
    }
}
