/*
 * Reads a single-trace selection mode as a boolean, either matching the one mode named by the
 * parameter or telling whether any selection is active.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace PRIROLOR.Platform.Presentation.Contour
{
    [ValueConversion(typeof(SingleTraceSelection), typeof(bool))]
    public class SingleTraceSelectionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // True when the selection mode equals the parameter, or is any mode but None without one.
            if (!(value is SingleTraceSelection)) return false;
            var selection = (SingleTraceSelection)value;
            // The parameter must be a SingleTraceSelection value itself; a parameter given as
            // plain text is not of this type and falls through to the not-None test below.
            if (parameter is SingleTraceSelection) return selection == (SingleTraceSelection)parameter;
            return selection != SingleTraceSelection.None;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Write-back is ignored.
            return Binding.DoNothing;
        }
    }
}
