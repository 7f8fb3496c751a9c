/*
 * Hides an element whose bound colour is fully transparent or missing.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace PRIROLOR.Platform.Presentation.Contour
{
    [ValueConversion(typeof(Color), typeof(Visibility))]
    public class ColorToVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Only alpha counts: alpha 1 with any RGB stays visible, while null or a non-Color value
        /// collapses like alpha 0.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A transparent colour (alpha 0) is not shown.
            return value is Color && ((Color)value).A != 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A visibility cannot be turned back into a colour, so nothing is written.
            return Binding.DoNothing;
        }
    }
}
