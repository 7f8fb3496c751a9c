/*
 * Dims an element that does not hold focus by binding its opacity to a boolean.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace PRIROLOR.Platform.Presentation.Contour
{
    [ValueConversion(typeof(bool), typeof(double))]
    public class IsFocusedToOpasityConverter : IValueConverter
    {
        /// <summary>
        /// Null or any non-bool value counts as not focused and gives 0.5; the result is a double
        /// because Opacity is a double property.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A focused element is fully opaque, another one half transparent.
            return value is bool && (bool)value ? 1.0 : 0.5;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
