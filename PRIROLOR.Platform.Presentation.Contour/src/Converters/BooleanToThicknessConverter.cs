/*
 * Turns a boolean into a uniform border thickness for one-way bindings.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace PRIROLOR.Platform.Presentation.Contour
{
    [ValueConversion(typeof(bool), typeof(Thickness))]
    public class BooleanToThicknessConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // True gives a border as thick as the parameter (1 when none is given), false none.
            double thickness = parameter == null ? 1 : ConverterValues.ToDouble(parameter);
            // Parameter "2" gives Thickness(2) on all four sides when true; a parameter that
            // cannot be parsed reads as 0, so true then draws no border either, and a null value
            // counts as false.
            return value is bool && (bool)value ? new Thickness(thickness) : new Thickness(0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
