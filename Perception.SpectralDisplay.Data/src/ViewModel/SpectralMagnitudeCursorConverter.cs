/*
 * Turns a cursor level into display text and ignores edits: a boxed double goes through the core
 * floating-point formatter with a precision of 4 and an empty string argument, anything else
 * becomes null.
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
using Perception.Core.Property;
using Perception.FFT;
using Perception.FFT.Averaging_Classes;
using Perception.Interfaces;
using Perception.Interfaces.Components;
using Perception.Interfaces.Data;
using Perception.Interfaces.DisplayLink;
using Perception.SpectralDisplay.Data.Model;
using TimeView;

namespace Perception.SpectralDisplay.Data.ViewModel
{
    /// <summary>
    /// Shows a level cursor's value with four significant digits.
    /// </summary>
    public class SpectralMagnitudeCursorConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only a boxed double is formatted; a boxed float or int fails the type test and
            // yields null, so nothing is shown.
            return value is double ? Perception.Core.Conversion.FloatingPoint.ConvertDoubleToString((double)value, 4, string.Empty) : null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Binding.DoNothing leaves the source value unchanged, so the cursor level cannot be
            // set through this converter.
            return System.Windows.Data.Binding.DoNothing;
        }
    }
}
