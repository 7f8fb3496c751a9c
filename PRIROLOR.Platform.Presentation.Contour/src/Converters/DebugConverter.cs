/*
 * Passes binding values through unchanged in both directions, logging each forward conversion.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace PRIROLOR.Platform.Presentation.Contour
{
    [ValueConversion(typeof(object), typeof(object))]
    public class DebugConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A place to put a breakpoint on a binding: the value passes unchanged.
            System.Diagnostics.Debug.WriteLine("DebugConverter: " + value);
            // Debug.WriteLine writes only in builds with DEBUG defined, so other builds just pass
            // the value on.
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Values written back are passed on without being logged.
            return value;
        }
    }
}
