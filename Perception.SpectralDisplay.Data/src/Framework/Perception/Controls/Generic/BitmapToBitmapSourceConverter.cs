/*
 * One-way WPF binding converter that turns a System.Drawing bitmap into whatever
 * Converters.ConvertBitmap returns; a value is never written back to the source.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using System.Windows;
using ICommand = System.Windows.Input.ICommand;
using System.Windows.Media;
using Perception.Components;
using Perception.Core.Binding;
using Perception.FFT;
using Perception.FFT.Averaging_Classes;
using Perception.Interfaces;
using Perception.Interfaces.Components;
using Perception.Interfaces.Data;
using Perception.Interfaces.DisplayLink;
using TimeView;
using Perception.SpectralDisplay.Data;
using Perception.SpectralDisplay.Data.Model;

namespace Perception.Controls.Generic
{
    /// <summary>
    /// Binding converter from a Windows Forms bitmap to a WPF image.
    /// </summary>
    public class BitmapToBitmapSourceConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any value that is not a System.Drawing.Bitmap reaches ConvertBitmap as null through
            // the as cast, so what comes back then depends on that method.
            return Perception.Interfaces.Converters.ConvertBitmap(value as System.Drawing.Bitmap);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Binding.DoNothing tells WPF to leave the source value as it is, which keeps the
            // binding one-way.
            return System.Windows.Data.Binding.DoNothing;
        }
    }
}
