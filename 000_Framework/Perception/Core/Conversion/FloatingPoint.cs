using System.Globalization;

namespace Perception.Core.Conversion
{
    /// <summary>Text forms of floating point values.</summary>
    public static class FloatingPoint
    {
        /// <summary>
        /// The value with at most the given number of decimals, trailing zeros (and a bare decimal
        /// separator) removed; e.g. 12.50 with 2 decimals gives "12.5". The unit is not written.
        /// </summary>
        public static string ConvertDoubleToStringDecAccTrimmed(double value, int decimals, string unit)
        {
            string text = value.ToString("F" + decimals, CultureInfo.CurrentCulture);
            string separator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            if (decimals > 0 && text.Contains(separator))
            {
                text = text.TrimEnd('0');
                if (text.EndsWith(separator))
                    text = text.Substring(0, text.Length - separator.Length);
            }
            return text;
        }
    }
}
