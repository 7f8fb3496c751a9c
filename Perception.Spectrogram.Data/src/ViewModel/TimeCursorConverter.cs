/*
 * Formats a bound time-axis value for display: a double becomes text with the unit "s", and edits
 * made in the view are never written back.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Perception.Spectrogram.Data.ViewModel
{
    /// <summary>
    /// Shows a cursor on the time axis as seconds.
    /// </summary>
    public class TimeCursorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A value that is not a boxed double, such as null or an int, yields null instead of
            // text.
            return value is double ? Perception.Core.Conversion.FloatingPoint.ConvertDoubleToString((double)value, 4, "s") : null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Binding.DoNothing makes WPF leave the source value untouched.
            return Binding.DoNothing;
        }
    }
}
