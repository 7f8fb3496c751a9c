using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace PRIROLOR.Platform.Presentation.Contour
{
    [ValueConversion(typeof(VerticalAxisTextRotation), typeof(double))]
    public class AxisTextRotationConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The text of a vertical axis follows its alignment: turned -90 degrees on the left,
            // 90 degrees on the right; with no rotation it stays level. The parameter is the alignment.
            if (!(value is VerticalAxisTextRotation) || (VerticalAxisTextRotation)value == VerticalAxisTextRotation.NoRotation) return 0.0;
            return parameter is VerticalAxisAlingment && (VerticalAxisAlingment)parameter == VerticalAxisAlingment.Right ? 90.0 : -90.0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
