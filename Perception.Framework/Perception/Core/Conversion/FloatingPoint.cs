using System;
using System.Globalization;

namespace Perception.Core.Conversion
{
    /// <summary>
    /// Conversions between floating point values and their display text.
    /// </summary>
    public static class FloatingPoint
    {
        /// <summary>
        /// What is shown for a value that is not a number.
        /// </summary>
        public const string InvalidValue = "---";

        /// <summary>
        /// Parses a number written in the current culture (or, failing that, the invariant one); a unit
        /// after it (as ConvertDoubleToString writes it) is passed over. NaN when it is no number.
        /// </summary>
        public static double ConvertStringToDouble(this string value)
        {
            if (string.IsNullOrWhiteSpace(value))
                return double.NaN;

            string text = value.Trim();
            int end = text.Length;
            while (end > 0 && (char.IsLetter(text[end - 1]) || char.IsWhiteSpace(text[end - 1]) || text[end - 1] == '/' || text[end - 1] == '%'))
                end--;
            // A lone unit prefix, left where a caller took off the unit (e.g. "60 k" of "60 kHz"), scales the number.
            string prefix = text.Substring(end).Trim();
            int power = prefix.Length == 1 ? "pnµm kMG".IndexOf(prefix[0]) : -1;
            double scale = power < 0 ? 1 : Math.Pow(1000, power - 4);
            text = text.Substring(0, end);

            double result;
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out result))
                return scale * result;
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
                return scale * result;
            return double.NaN;
        }

        /// <summary>
        /// A frequency as text with two decimals (NaN as InvalidValue); the caller writes the unit.
        /// </summary>
        public static string ConvertFrequencyToString(double frequency)
        {
            return double.IsNaN(frequency) ? InvalidValue : frequency.ToString("F2", CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Writes a value with the given number of significant digits (4 unless given), followed by the unit.
        /// </summary>
        public static string ConvertDoubleToString(this double value, int numDigits = 4, string unit = null)
        {
            string text = value.ToString("G" + Math.Max(1, numDigits), CultureInfo.CurrentCulture);
            return string.IsNullOrEmpty(unit) ? text : text + " " + unit;
        }

        /// <summary>
        /// Writes a value with the given number of significant digits, scaled to an engineering prefix (m, k, M, ...)
        /// when the flags allow it, followed by the unit.
        /// </summary>
        public static string ConvertDoubleToString(double value, int numDigits, EngineeringAllowedFlags flags, string unit)
        {
            if (flags == EngineeringAllowedFlags.None || value == 0 || double.IsNaN(value) || double.IsInfinity(value))
                return ConvertDoubleToString(value, numDigits, unit);
            const string prefixes = "pnµm kMGT";
            int power = (int)Math.Floor(Math.Log10(Math.Abs(value)) / 3);
            power = Math.Max(-4, Math.Min(4, power));
            string prefix = power == 0 ? string.Empty : prefixes[power + 4].ToString();
            return ConvertDoubleToString(value / Math.Pow(1000, power), numDigits, prefix + (unit ?? string.Empty));
        }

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

        /// <summary>Writes a value with the given number of significant digits, trailing zeros removed.</summary>
        public static string ConvertDoubleToStringTrimmed(this double value, int significantDigits)
        {
            return ConvertDoubleToStringTrimmed(value, significantDigits, string.Empty);
        }

        /// <summary>
        /// Writes a value with the given number of significant digits, trailing zeros removed, followed by the unit.
        /// </summary>
        public static string ConvertDoubleToStringTrimmed(this double value, int significantDigits, string unit)
        {
            string text;
            if (double.IsNaN(value) || double.IsInfinity(value))
                text = value.ToString(CultureInfo.CurrentCulture);
            else
                text = value.ToString("G" + Math.Max(1, significantDigits), CultureInfo.CurrentCulture);
            return string.IsNullOrEmpty(unit) ? text : text + " " + unit;
        }
    }
}
