/*
 * Tells whether a bound value equals the converter parameter, for one-way bindings.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace PRIROLOR.Platform.Presentation.Contour
{
    [ValueConversion(typeof(object), typeof(bool))]
    public class ValueEqualsParameterConverter : IValueConverter
    {
        /// <summary>
        /// Two nulls give true, and a null against a non-null gives false.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Compares by text, so an enum value matches its name given as a XAML parameter.
            if (value == null || parameter == null) return value == parameter;
            // Matching is ordinal and case-sensitive, so an enum value Left matches the text
            // "Left" but not "left".
            return string.Equals(value.ToString(), parameter.ToString(), StringComparison.Ordinal);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
