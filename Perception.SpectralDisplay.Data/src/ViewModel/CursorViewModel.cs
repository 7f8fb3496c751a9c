/*
 * Wraps one cursor and forwards each of its property change notices, adding a Text notice when the
 * cursor's Value changes so bindings to the formatted text refresh. Text is formatted through the
 * current converter, and SetAtPosition maps a pixel position back to a cursor value. The cursor
 * handler is hooked in the constructor and unhooked on dispose.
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
    /// One cursor over a line plot: its value shown as text through its converter.
    /// </summary>
    public class CursorViewModel : PropertyChanged, ICursorViewModel
    {
        private System.Windows.Data.IValueConverter _converter;

        public CursorViewModel(ISpectralDisplayCursor cursor, System.Windows.Data.IValueConverter converter)
        {
            Cursor = cursor;
            _converter = converter;
            HookPropertyChanged(cursor, OnCursorChanged);
        }

        public ISpectralDisplayCursor Cursor { get; }

        /// <summary>
        /// The cursor's value as text (through the converter).
        /// </summary>
        public string Text => _converter?.Convert(Cursor.Value, typeof(string), null, System.Globalization.CultureInfo.CurrentCulture) as string ?? Cursor.Value.ToString(System.Globalization.CultureInfo.CurrentCulture);

        public System.Windows.Data.IValueConverter Converter
        {
            get => _converter;
            set
            {
                _converter = value;
                // Text depends on the converter, so both names are notified.
                NotifyPropertyChanged(nameof(Converter), nameof(Text));
            }
        }

        public void SetAtPosition(double position, double size, double minimum, double maximum)
        {
            // Written as !(size > 0) so that zero, negative and NaN sizes all return without
            // touching the cursor.
            if (!(size > 0)) return;
            // A linear map from pixels to axis units. For example, position 50 in a size of 200,
            // between 0 and 1000, gives 0 + 50/200*1000 = 250. Positions outside 0..size give
            // values outside the range, since nothing clamps them.
            Cursor.Value = minimum + position / size * (maximum - minimum);
        }

        private void OnCursorChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged(e.PropertyName);
            if (e.PropertyName == nameof(ISpectralDisplayCursor.Value))
                NotifyPropertyChanged(nameof(Text));
        }

        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
                UnhookPropertyChanged(Cursor, OnCursorChanged);
            base.DisposeInternal(disposing);
        }
    }
}
