/*
 * Holds the colour and the formatted value text of one trace at a cursor, raising PropertyChanged
 * for a property only when the assigned value differs from the stored one, so repeated identical
 * writes do not refresh bindings.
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
    /// A trace's value at a cursor, in the cursor's colour.
    /// </summary>
    public class TraceCursorValueViewModel : PropertyChanged, ICursorValueViewModel
    {
        private Color _color;
        private string _value;

        public Color Color
        {
            get => _color;
            set
            {
                if (_color == value) return;
                _color = value;
                NotifyPropertyChanged(nameof(Color));
            }
        }

        public string Value
        {
            get => _value;
            set
            {
                // String equality compares contents, so assigning equal text in a new string
                // instance raises nothing, and null over null raises nothing either.
                if (_value == value) return;
                _value = value;
                NotifyPropertyChanged(nameof(Value));
            }
        }
    }
}
