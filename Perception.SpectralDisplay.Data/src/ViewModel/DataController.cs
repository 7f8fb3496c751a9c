/*
 * Abstract base that attaches to the page's read-only trace collection through the base class's
 * Attach and holds trace data view models in a concurrent linked collection. It registers with WPF
 * collection synchronization on SyncRoot so views can bind to it while other threads change it. It
 * watches the layout for PreventUpdates changes and passes them to the overridable
 * OnPreventUpdatesChanged. Redraw and OnPreventUpdatesChanged do nothing here and are for
 * subclasses to override, and Dispose unhooks the layout handler.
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
    /// Keeps one trace data view model per trace of the page and redraws the line plot when the
    /// traces' data change; the review and live controllers request the data.
    /// </summary>
    public abstract class DataController : ConcurrentLinkedObservableCollection<IWPFBaseTrace, ISpectralDisplayTraceDataViewModel>
    {
        /// <summary>
        /// Kept for subclasses; of these, this class itself only uses the layout.
        /// </summary>
        protected readonly ISpectralDisplayLayout _displayLayout;
        protected readonly ISpectralDisplaySetup _displaySetup;
        protected readonly ILinePlotViewModel _linePlot;
        protected readonly ISplitCursorsInteractor _cursors;

        protected DataController(ISpectralDisplayLayout displayLayout, ISpectralDisplaySetup displaySetup, ISpectralDisplaySpectralSetup spectralSetup, ReadOnlyObservableCollection<IWPFBaseTrace> collection, ILinePlotViewModel linePlot, ISplitCursorsInteractor cursors)
        {
            _displayLayout = displayLayout;
            _displaySetup = displaySetup;
            SpectralSetup = spectralSetup;
            _linePlot = linePlot;
            _cursors = cursors;
            Attach(collection);
            // EnableCollectionSynchronization makes WPF take the SyncRoot lock whenever it reads
            // this collection, so SyncRoot must be the same lock the base class holds while
            // changing it.
            System.Windows.Data.BindingOperations.EnableCollectionSynchronization(this, SyncRoot);
            _displayLayout.HookPropertyChanged(OnDisplayLayoutChanged);
        }

        public ISpectralDisplaySpectralSetup SpectralSetup { get; }

        /// <summary>
        /// True on the thread of the WPF application's dispatcher.
        /// </summary>
        protected bool IsUIThread => System.Windows.Application.Current?.Dispatcher.CheckAccess() ?? false;

        /// <summary>
        /// True while the layout blocks updates; no data is requested then.
        /// </summary>
        public bool PreventUpdates => _displayLayout.PreventUpdates;

        public System.Collections.ObjectModel.ReadOnlyCollection<ISpectralDisplayTraceDataViewModel> GetReadOnlyCollection()
        {
            // Copies the items while holding SyncRoot so the snapshot is consistent. Items added
            // or removed later do not show in it.
            lock (SyncRoot)
                return new System.Collections.ObjectModel.ReadOnlyCollection<ISpectralDisplayTraceDataViewModel>(new List<ISpectralDisplayTraceDataViewModel>(this));
        }

        /// <summary>
        /// The generic overloads cast with as, so a source that does not implement
        /// INotifyPropertyChanged reaches the extension method as null.
        /// </summary>
        protected void HookPropertyChanged<T>(T source, PropertyChangedEventHandler handler) where T : class
        {
            (source as INotifyPropertyChanged).HookPropertyChanged(handler);
        }

        protected void UnhookPropertyChanged<T>(T source, PropertyChangedEventHandler handler) where T : class
        {
            (source as INotifyPropertyChanged).UnhookPropertyChanged(handler);
        }

        /// <summary>
        /// The same, for callers naming the class (DataController.HookPropertyChanged).
        /// </summary>
        protected static void HookPropertyChanged(INotifyPropertyChanged source, PropertyChangedEventHandler handler)
        {
            source.HookPropertyChanged(handler);
        }

        protected static void UnhookPropertyChanged(INotifyPropertyChanged source, PropertyChangedEventHandler handler)
        {
            source.UnhookPropertyChanged(handler);
        }

        protected virtual void Redraw(object sender, EventArgs e)
        {
        }

        protected virtual void OnPreventUpdatesChanged()
        {
        }

        private void OnDisplayLayoutChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the PreventUpdates name is acted on; every other layout property change is
            // ignored here.
            if (e.PropertyName == nameof(IWPFBaselayout.PreventUpdates))
                OnPreventUpdatesChanged();
        }

        protected override void Dispose(bool disposing)
        {
            // Unhooks from the layout so it no longer calls OnPreventUpdatesChanged on a disposed
            // controller.
            if (disposing)
                _displayLayout.UnhookPropertyChanged(OnDisplayLayoutChanged);
            base.Dispose(disposing);
        }
    }
}
