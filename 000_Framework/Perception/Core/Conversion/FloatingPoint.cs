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
        /// Parses a number written in the current culture (or, failing that, the invariant one); NaN when it is no number.
        /// </summary>
        public static double ConvertStringToDouble(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
                return double.NaN;

            double result;
            if (double.TryParse(value.Trim(), NumberStyles.Float, CultureInfo.CurrentCulture, out result))
                return result;
            if (double.TryParse(value.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out result))
                return result;
            return double.NaN;
        }

        /// <summary>
        /// Writes a value with the given number of significant digits, trailing zeros removed, followed by the unit.
        /// </summary>
        public static string ConvertDoubleToStringTrimmed(double value, int significantDigits, string unit)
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
