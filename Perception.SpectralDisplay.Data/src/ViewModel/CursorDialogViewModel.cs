/*
 * Bundles the cursor interactor and the active trace provider for the dialog to bind to, and
 * passes the provider's current active trace straight through.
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
    /// The cursor dialog of a line plot: the cursors' values and the active trace they read.
    /// </summary>
    public class CursorDialogViewModel : PropertyChanged
    {
        public CursorDialogViewModel(ISplitCursorsInteractor cursors, IActiveTraceProvider activeTraceProvider)
        {
            Cursors = cursors;
            ActiveTraceProvider = activeTraceProvider;
        }

        public ISplitCursorsInteractor Cursors { get; }

        public IActiveTraceProvider ActiveTraceProvider { get; }

        /// <summary>
        /// Read from the provider on every get, so it is null when no provider was given. This
        /// class raises no notice when the provider's trace changes, so a binding only sees a new
        /// trace when it reads again.
        /// </summary>
        public ISpectralDisplayTrace ActiveTrace => ActiveTraceProvider?.ActiveTrace;
    }
}
