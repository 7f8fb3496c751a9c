// Stand-in for the outside binary data file reader library (SELDAVIK_CatmanBinaryFileReader):
// cChannelHeaderData, the name, unit, length and measurement time stored for a channel.
using System;

namespace SELDAVIK_CatmanBinaryFileReader
{
    public class cChannelHeaderData
    {
        public string ChannelName { get; set; }

        public string Unit { get; set; }

        public long ChannelLength { get; set; }

        public DateTime DateTimeOfMeasurement { get; set; }
    }
}
