/*
 * Turns a boolean into a font weight for one-way bindings, with true giving bold.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace PRIROLOR.Platform.Presentation.Contour
{
    [ValueConversion(typeof(bool), typeof(FontWeight))]
    public class BooleanToBoldConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Anything that is not a boxed true, null included, gives normal weight.
            return value is bool && (bool)value ? FontWeights.Bold : FontWeights.Normal;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
