/*
 * Wraps a spectral display cursor for binding, handing the cursor and a value converter to the
 * base view model, and adds a Linked flag that reads and writes straight through to the cursor's
 * own Linked state, so no copy of it is kept here.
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
    /// A cursor that can be linked to another cursor and then follows its value.
    /// </summary>
    public class LinkableCursorViewModel : CursorViewModel
    {
        public LinkableCursorViewModel(ISpectralDisplayCursor cursor, System.Windows.Data.IValueConverter converter)
            : base(cursor, converter)
        {
        }

        /// <summary>
        /// Setting this raises no PropertyChanged in this class.
        /// </summary>
        public bool Linked
        {
            get => Cursor.Linked;
            set => Cursor.Linked = value;
        }
    }
}
