// Stand-in for the outside binary data file reader library (SELDAVIK_CatmanBinaryFileReader):
// cPerceptionHeader, a channel's time axis (X0, XStep, clock type) and the start date the caller
// works out from it.
namespace SELDAVIK_CatmanBinaryFileReader
{
    public class cPerceptionHeader
    {
        public double dX0 { get; set; }

        public double dXStep { get; set; }

        public cCatmanBinaryFileReader.enumTimeChannelType TimeCannelType { get; set; }

        public int Year { get; set; }

        public int YearDay { get; set; }

        public double TimeOfDay { get; set; }
    }
}
