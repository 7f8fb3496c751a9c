/*
 * Tells whether a bound integer exceeds an integer threshold taken from the converter parameter.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace PRIROLOR.Platform.Presentation.Contour
{
    [ValueConversion(typeof(int), typeof(bool))]
    public class IntegerLargerThanConverter : IValueConverter
    {
        /// <summary>
        /// Both sides are truncated toward zero before comparing, so 2.9 against "2" gives false
        /// because 2 &gt; 2 fails; a missing or unparsable parameter reads as 0.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // True when the value is larger than the parameter (0 when none is given).
            return (int)ConverterValues.ToDouble(value) > (int)ConverterValues.ToDouble(parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Nothing is written back.
            return Binding.DoNothing;
        }
    }
}
