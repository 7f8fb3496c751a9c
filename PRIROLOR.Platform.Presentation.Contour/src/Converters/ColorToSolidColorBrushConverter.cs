/*
 * Wraps a colour in a brush for bindings, and reads the colour back out of a solid brush.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace PRIROLOR.Platform.Presentation.Contour
{
    [ValueConversion(typeof(Color), typeof(SolidColorBrush))]
    public class ColorToSolidColorBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Each conversion makes a new brush; a non-Color value gives null, so no brush.
            return value is Color ? new SolidColorBrush((Color)value) : null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var brush = value as SolidColorBrush;
            // Other brush kinds or null leave the source unchanged.
            return brush != null ? (object)brush.Color : Binding.DoNothing;
        }
    }
}
