/*
 * Shifts a bound number down by one, and up by one when the binding writes back.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace PRIROLOR.Platform.Presentation.Contour
{
    [ValueConversion(typeof(int), typeof(int))]
    public class MinusOneConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // An int stays an int, so 5 gives 4.
            if (value is int) return (int)value - 1;
            // Anything else becomes a double through ConverterValues: "5" gives 4.0 and null gives
            // -1.0.
            return ConverterValues.ToDouble(value) - 1;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is int) return (int)value + 1;
            // The same split on the way back keeps the two directions inverse, so 4 returns to 5.
            return ConverterValues.ToDouble(value) + 1;
        }
    }
}
