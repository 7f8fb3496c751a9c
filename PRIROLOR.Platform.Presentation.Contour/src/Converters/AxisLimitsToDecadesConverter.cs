/*
 * Converts axis limits to the number of decades a logarithmic axis covers, for one-way bindings.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace PRIROLOR.Platform.Presentation.Contour
{
    [ValueConversion(typeof(AxisLimits), typeof(double))]
    public class AxisLimitsToDecadesConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Number of decades a logarithmic axis spans; 0 for anything else.
            var limits = value as AxisLimits;
            // Log10 needs positive limits, so a zero or negative start or stop gives 0.0.
            if (limits == null || limits.StartValue <= 0 || limits.StopValue <= 0) return 0.0;
            // Abs keeps the count positive on reversed axes: limits 10 to 10000 give |4 - 1| = 3,
            // and 10000 to 10 give 3 too.
            return Math.Abs(Math.Log10(limits.StopValue) - Math.Log10(limits.StartValue));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Binding.DoNothing leaves the source untouched when the binding writes back.
            return Binding.DoNothing;
        }
    }
}
