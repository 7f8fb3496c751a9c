/*
 * Loads an image from a bound URI string for one-way bindings.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace PRIROLOR.Platform.Presentation.Contour
{
    [ValueConversion(typeof(string), typeof(ImageSource))]
    public class UriStringToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var uri = value as string;
            // Null, empty or non-string values give no image.
            if (string.IsNullOrEmpty(uri)) return null;
            // RelativeOrAbsolute accepts both kinds of URI; a string that is not a valid URI makes
            // the Uri constructor throw, and each conversion makes a new bitmap.
            return new System.Windows.Media.Imaging.BitmapImage(new Uri(uri, UriKind.RelativeOrAbsolute));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
