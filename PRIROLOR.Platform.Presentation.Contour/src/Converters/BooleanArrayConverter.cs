/*
 * Reads one flag out of a bool array for a one-way binding, taking the index from the converter
 * parameter.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace PRIROLOR.Platform.Presentation.Contour
{
    [ValueConversion(typeof(bool[]), typeof(bool))]
    public class BooleanArrayConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The parameter is the index of the element to read.
            var array = value as bool[];
            // The parameter goes through ConverterValues, so "2" and 2 both read index 2; a
            // missing or unparsable parameter reads index 0, and 1.7 truncates to 1.
            int index = (int)ConverterValues.ToDouble(parameter);
            // A null array or an out-of-range index gives false instead of throwing.
            return array != null && index >= 0 && index < array.Length && array[index];
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
