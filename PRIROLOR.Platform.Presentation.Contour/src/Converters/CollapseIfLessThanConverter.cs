/*
 * Collapses an element while a bound number is below a threshold given as the converter parameter.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace PRIROLOR.Platform.Presentation.Contour
{
    [ValueConversion(typeof(double), typeof(Visibility))]
    public class CollapseIfLessThanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Both sides go through ConverterValues, so null reads 0: value 3 with parameter "5"
            // collapses, while value 5 stays visible because the test is strict.
            return ConverterValues.ToDouble(value) < ConverterValues.ToDouble(parameter) ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
