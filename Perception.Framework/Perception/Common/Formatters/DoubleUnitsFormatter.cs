using System;
using Perception.Core.Conversion;

namespace Perception.Common.Formatters
{
    /// <summary>Formats a number with a number of significant digits for the list of a number box.</summary>
    public class DoubleUnitsFormatter
    {
        public bool KeepTrailingZeroes { get; set; }
        public bool ShowNanAsEmpty { get; set; }
        public int SignificantDigits { get; set; } = 7;

        public string Format(double value)
        {
            if (double.IsNaN(value) && ShowNanAsEmpty)
                return string.Empty;
            if (KeepTrailingZeroes)
                return value.ToString("G" + SignificantDigits);
            return FloatingPoint.ConvertDoubleToStringTrimmed(value, SignificantDigits, string.Empty).Trim();
        }
    }
}
