// Stand-in for the outside binary data file reader library (SELDAVIK_CatmanBinaryFileReader):
// cWaveFormData, a block of samples read from a channel with its extremes.
using System.Linq;

namespace SELDAVIK_CatmanBinaryFileReader
{
    public class cWaveFormData
    {
        public cWaveFormData(double[] Values)
        {
            this.Values = Values;
            MaxValue = Values.Max();
            MinValue = Values.Min();
        }

        public double[] Values { get; private set; }

        public double MaxValue { get; private set; }

        public double MinValue { get; private set; }
    }
}
