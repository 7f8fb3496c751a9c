/*
 * Multiplies a float, double or int value by a factor parsed from a string parameter, defaulting
 * to 1. A null value or any other value type gives 1.0, and converting back gives null.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace PRIROLOR.Platform.Presentation.Contour
{
    [ValueConversion(typeof(double), typeof(double))]
    public class MultiplicationConverter : IValueConverter
    {
        #region IValueConverter Members
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return 1.0;

            var factor = 1.0;

            if (parameter != null && parameter.GetType() == typeof(string))
            {
                // Parsing uses the invariant culture with NumberStyles.Float, so "0.5" works on
                // any system. "0,5" fails and leaves the factor at 1.
                var conversionResult = double.TryParse((string)parameter, NumberStyles.Float, CultureInfo.InvariantCulture, out var doubleValue);
                if (conversionResult)
                    factor = doubleValue;
            }

            // The product is always a double, even for float or int input. A float 2 with "1.5"
            // yields 3.0 as a double.
            if (value.GetType() == typeof(float))
                return (float)value * factor;

            if (value.GetType() == typeof(double))
                return (double)value * factor;

            if (value.GetType() == typeof(int))
                return (int)value * factor;

            return 1.0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
        #endregion
    }
}
