using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace PRIROLOR.Platform.Presentation.Contour
{
    [ValueConversion(typeof(int), typeof(bool))]
    public class CountLargerThanConverter2 : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value is a count or a collection; true when its count is larger than the parameter.
            var collection = value as System.Collections.ICollection;
            double count = collection != null ? collection.Count : ConverterValues.ToDouble(value);
            return count > ConverterValues.ToDouble(parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
