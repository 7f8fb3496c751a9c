using System;
using System.Globalization;

namespace PRIROLOR.Platform.Presentation.Contour
{
    /// <summary>
    /// Reads converter values and parameters (numbers or their invariant text) as numbers.
    /// </summary>
    internal static class ConverterValues
    {
        public static double ToDouble(object value)
        {
            if (value == null) return 0;
            if (value is string)
            {
                double parsed;
                return double.TryParse((string)value, NumberStyles.Float, CultureInfo.InvariantCulture, out parsed) ? parsed : 0;
            }
            if (value is IConvertible) return System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
            return 0;
        }
    }
}
