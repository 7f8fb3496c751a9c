using System.Globalization;

namespace Perception.Core.Conversion
{
    /// <summary>
    /// Sizes in bytes as text with a binary prefix and no unit, e.g. 1536 gives "1.5 K"; callers append the unit.
    /// </summary>
    public static class SizeConversion
    {
        private static readonly string[] prefixes = { "", "K", "M", "G", "T", "P" };

        public static string ConvertToBytes(this long bytes)
        {
            double value = bytes;
            int prefix = 0;
            while (value >= 1024 && prefix < prefixes.Length - 1)
            {
                value /= 1024;
                prefix++;
            }
            return value.ToString("0.##", CultureInfo.InvariantCulture) + " " + prefixes[prefix];
        }
    }
}
