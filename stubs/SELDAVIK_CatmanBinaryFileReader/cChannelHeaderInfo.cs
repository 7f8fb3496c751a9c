// Stand-in for the outside binary data file reader library (SELDAVIK_CatmanBinaryFileReader):
// cChannelHeaderInfo, the header of one channel of the file.
namespace SELDAVIK_CatmanBinaryFileReader
{
    public class cChannelHeaderInfo
    {
        public int ChannelID { get; set; }

        public bool IsTimeChannel { get; set; }

        public cChannelHeaderData HeaderData { get; } = new cChannelHeaderData();

        public cPerceptionHeader PerceptionHeader { get; } = new cPerceptionHeader();
    }
}
