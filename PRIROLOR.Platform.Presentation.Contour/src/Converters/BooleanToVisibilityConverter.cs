/*
 * Maps a boolean to a visibility, and a visibility back to a boolean.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace PRIROLOR.Platform.Presentation.Contour
{
    [ValueConversion(typeof(bool), typeof(Visibility))]
    public class BooleanToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A parameter "Hidden" hides instead of collapsing.
            if (value is bool && (bool)value) return Visibility.Visible;
            // The parameter must be exactly the string "Hidden"; any other parameter collapses,
            // which also frees the element's layout space, and null or non-bool values count as
            // false.
            return "Hidden".Equals(parameter) ? Visibility.Hidden : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only Visible reads back as true; Hidden and Collapsed both give false.
            return value is Visibility && (Visibility)value == Visibility.Visible;
        }
    }
}
