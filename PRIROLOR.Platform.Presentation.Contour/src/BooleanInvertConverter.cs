/*
 * Negates a bool in both binding directions and passes any other value through unchanged,
 * including null.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace PRIROLOR.Platform.Presentation.Contour
{
    [ValueConversion(typeof(bool), typeof(bool))]
    public class BooleanInvertConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (TryInvertBool(value, out var invertedValue))
                return invertedValue;

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (TryInvertBool(value, out var invertedValue))
                return invertedValue;

            return value;
        }

        /// <summary>
        /// Returns false and leaves invertedValue false when the value is null or not exactly a
        /// bool, so the callers hand back the original value instead.
        /// </summary>
        private static bool TryInvertBool(object value, out bool invertedValue)
        {
            invertedValue = false;

            if (value == null)
                return false;

            if (value.GetType() != typeof(bool))
                return false;

            invertedValue = !(bool)value;

            return true;
        }
    }
}
