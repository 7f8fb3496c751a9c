/*
 * Formats a float or double as text through FloatingPointString.Format with 3 and a trim flag. It
 * parses text back to a double through FloatingPointString.TryParse, and null, non-string or
 * unparsable text yields NaN.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace PRIROLOR.Platform.Presentation.Contour
{
    [ValueConversion(typeof(double), typeof(string))]
    public class FormatDoubleConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return string.Empty;

            var tryTrim = true;
            // Only the exact string "notrim" turns trimming off. String equality is case-sensitive
            // here, so "NoTrim" or any other parameter keeps trimming on.
            if (parameter != null && parameter.GetType() == typeof(string) && parameter.Equals("notrim"))
            { 
                tryTrim = false;
            }

            if (value.GetType() == typeof(float))
            {
                var f = (float)value;
                return FloatingPointString.Format(f, 3, tryTrim);
            }

            if (value.GetType() == typeof(double))
            {
                var d = (double)value;
                // A double is narrowed to float first, so it is formatted at float precision, and
                // values beyond float range become infinity.
                return FloatingPointString.Format((float)d, 3, tryTrim);
            }

            // Other numeric types, such as int or decimal, give an empty string.
            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return double.NaN;

            if (value.GetType() != typeof(string))
                return double.NaN;

            var s = (string)value;
            var result = double.NaN;
            if (!FloatingPointString.TryParse(s, out result))
                return double.NaN;

            return result;
        }

        #endregion
    }
}
