using System;

namespace Perception.SensorImporter
{
    /// <summary>
    /// Maps the column headers of an imported list to destination fields; tells when the mapping changes.
    /// </summary>
    public class FieldConvertor : ValueConvertor
    {
        public event EventHandler ConversionPairsChanged;

        /// <summary>The destination field of a column header; empty when the header has none.</summary>
        public string GetDestinationField(string cHeader)
        {
            ConversionPair pair = GetConversionPairFromSource(cHeader);
            return pair == null ? string.Empty : pair.Destination;
        }

        public void AddConversionPair(ConversionPair pair)
        {
            m_ConversionPairs.Add(pair);
            ConversionPairsChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Removes every pair; bNotify tells the listeners.</summary>
        public void Clear(bool bNotify)
        {
            m_ConversionPairs.Clear();
            if (bNotify)
                ConversionPairsChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
