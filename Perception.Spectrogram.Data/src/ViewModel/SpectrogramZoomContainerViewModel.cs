/*
 * Keeps a history of spectrogram zoom ranges as a stack and drives the zoom-back and unzoom
 * commands from it. It listens to the spectrogram plot view model: each zoom-range notification
 * pushes a snapshot of the current axis limits, while the plot's UnZoom and ZoomCompleted flags
 * act as requests that are handled and then reset to false. Zoom back pops a snapshot and writes
 * its limits onto the axes, and unzoom clears the stack. After every change OnZoomChanged syncs
 * command availability and the plot's IsZoomed flag with whether the stack holds anything. An
 * optional zoom data model set through SetModel receives the stack and current range, and can
 * supply a saved stack.
 */
using PRIROLOR.Platform.Presentation.Contour;
using Perception.Core.Binding;
using Perception.Core.Property;
using Perception.Interfaces.Components;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;

namespace Perception.Spectrogram.Data.ViewModel
{
    internal class SpectrogramZoomContainerViewModel : PropertyChanged, ISpectogramZoomContainerViewModel
    {
        private CompositePlotData _compositePlotData;
        private SpectrogramPlotViewModel _spectrogramPlotViewModel;
        private AxisData _horizontalAxis;
        private AxisData _verticalAxis;
        /// <summary>
        /// The top of the stack is the most recent snapshot, and a non-empty stack is what IsZoomed
        /// means. The same instance may be shared with the zoom data model and with callers of
        /// GetZoomRanges.
        /// </summary>
        private Stack<SpectrogramZoomRange> _zoomRanges = new Stack<SpectrogramZoomRange>();
        private BasicCommand _zoomback;
        private BasicCommand _unzoom;
        private SpectrogramZoomDataModel _zoomSetup;

        /// <summary>
        /// The axis data objects are captured once from the composite plot data; all later limit
        /// reads and writes go through these references.
        /// </summary>
        internal SpectrogramZoomContainerViewModel(SpectrogramPlotViewModel spectrogramPlotViewModel, CompositePlotData compositePlotData)
        {
            _spectrogramPlotViewModel = spectrogramPlotViewModel;
            _compositePlotData = compositePlotData;
            _verticalAxis = compositePlotData.VerticalAxisData;
            _horizontalAxis = compositePlotData.HorizontalAxisData;
            _spectrogramPlotViewModel.HookPropertyChanged(OnPlotChanged);
        }

        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                _spectrogramPlotViewModel.UnhookPropertyChanged(OnPlotChanged);
                _compositePlotData = null;
            }

            base.DisposeInternal(disposing);
        }

        /// <summary>
        /// Keeps both commands' CanExecute equal to IsZoomed, skipping commands not yet created,
        /// then raises a change notification and copies IsZoomed to the plot.
        /// </summary>
        private void OnZoomChanged()
        {
            if (_zoomback != null)
            {
                _zoomback.CanExecute = IsZoomed;
            }

            if (_unzoom != null)
            {
                _unzoom.CanExecute = IsZoomed;
            }

            NotifyPropertyChanged(nameof(SpectrogramZoomRange));
            _spectrogramPlotViewModel.IsZoomed = IsZoomed;
        }

        private void OnPlotChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Snapshots the axis limits as they stand when the plot reports a new zoom range
                // and pushes the snapshot, then hands the same stack instance to the zoom data
                // model.
                case nameof(_spectrogramPlotViewModel.SpectrogramZoomRange):
                    var spectrogramZoomRange = CurrentZoomRange;
                    _zoomRanges.Push(spectrogramZoomRange);
                    if (_zoomSetup != null)
                    {
                        _zoomSetup.ZoomRanges = _zoomRanges;
                    }

                    OnZoomChanged();
                    break;

                // UnZoom is a one-shot request: when true the history is cleared and the flag is
                // put back to false. A notification with the flag false does nothing, so the reset
                // cannot loop.
                case (nameof(_spectrogramPlotViewModel.UnZoom)):
                    if(_spectrogramPlotViewModel.UnZoom)
                    {
                        Unzoom();
                        _spectrogramPlotViewModel.UnZoom = false;
                    }
                   
                    break;

                // Same one-shot pattern: on completion the plot and the zoom data model get a
                // fresh snapshot of the axis limits, and the flag is reset.
                case nameof(_spectrogramPlotViewModel.ZoomCompleted):
                    if (_spectrogramPlotViewModel.ZoomCompleted)
                    {
                        _spectrogramPlotViewModel.CurrentZoomRange = CurrentZoomRange;
                        _spectrogramPlotViewModel.ZoomCompleted = false;
                        if (_zoomSetup != null)
                        {
                            _zoomSetup.CurrentZoomRange = CurrentZoomRange;
                        }
                    }
                    break;
                    
            }
        }

        /// <summary>
        /// Built fresh on each read from the live axis limits and the transposition state, so two
        /// reads return separate objects.
        /// </summary>
        internal SpectrogramZoomRange CurrentZoomRange
        {
            get
            {
                return new SpectrogramZoomRange(_horizontalAxis.Limits, _verticalAxis.Limits, _compositePlotData.IsTransposed);
            }
        }

        private bool IsZoomed
        {
            get { return _zoomRanges.Count > 0; }
        }

        /// <summary>
        /// Clearing empties the history, so OnZoomChanged disables both commands and sets the
        /// plot's IsZoomed to false before the plot's current range is cleared.
        /// </summary>
        private void Unzoom()
        {
            _zoomRanges.Clear();
            OnZoomChanged();
            _spectrogramPlotViewModel.CurrentZoomRange = null;
        }

        /// <summary>
        /// Stack.Pop throws InvalidOperationException on an empty stack; this is reached through
        /// the zoom-back command, whose CanExecute is kept false while the stack is empty.
        /// </summary>
        private void Zoomback()
        {
            var value = _zoomRanges.Pop();
            // A snapshot taken under the other orientation is swapped back: if it was saved
            // untransposed and the plot is now transposed, its horizontal limits go to the
            // vertical axis and its vertical limits go to the horizontal axis.
            if (_compositePlotData.IsTransposed != value.IsTransposed)
            {
                _horizontalAxis.Limits = value.VerticalAxis;
                _verticalAxis.Limits = value.HorizontalAxis;
            }
            else
            {
                _horizontalAxis.Limits = value.HorizontalAxis;
                _verticalAxis.Limits = value.VerticalAxis;
            }
           
            OnZoomChanged();
            // Once the last snapshot is popped the plot's current range is cleared; otherwise the
            // plot gets the popped range.
            if (_zoomRanges.Count == 0)
            {
                _spectrogramPlotViewModel.CurrentZoomRange = null;
            }
            else
            {
                _spectrogramPlotViewModel.CurrentZoomRange = value;
            }
        }

        void ISpectogramZoomContainerViewModel.Unzoom()
        {
            Unzoom();
        }

        /// <summary>
        /// Unlike the zoom-back command, this leaves the stack unchanged; it only assigns the
        /// composite plot data's axis limits to the captured axes.
        /// </summary>
        void ISpectogramZoomContainerViewModel.Zoomback()
        {
            _horizontalAxis.Limits = _compositePlotData.HorizontalAxisData.Limits;
            _verticalAxis.Limits = _compositePlotData.VerticalAxisData.Limits;
        }

        /// <summary>
        /// Returns the live stack, not a copy, so a caller's pushes or pops change this object's
        /// history.
        /// </summary>
        internal Stack<SpectrogramZoomRange> GetZoomRanges()
        {
            return _zoomRanges;
        }

        /// <summary>
        /// Adopts the given stack instance as the history and applies the limits, then refreshes
        /// command state and gives the plot a snapshot of the restored limits.
        /// </summary>
        internal void ReloadValues(Stack<SpectrogramZoomRange> zoomRanges, AxisLimits horizontalLimits, AxisLimits verticalLimits)
        {
            _zoomRanges = zoomRanges;
            _horizontalAxis.Limits = horizontalLimits;
            _verticalAxis.Limits = verticalLimits;
            OnZoomChanged();
            _spectrogramPlotViewModel.CurrentZoomRange = CurrentZoomRange;
        }

        bool ISpectogramZoomContainerViewModel.IsZoomed
        {
            get
            {
                return IsZoomed;
            }
        }

        ICommand ISpectogramZoomContainerViewModel.ZoombackCommand
        {
            get
            {
                if (_zoomback == null)
                {
                    // Created on first request with availability taken from IsZoomed at that
                    // moment; OnZoomChanged updates it afterwards.
                    _zoomback = new BasicCommand(() => { Zoomback(); }, IsZoomed);
                }

                return _zoomback;
            }
        }

        ICommand ISpectogramZoomContainerViewModel.UnzoomCommand
        {
            get
            {
                if (_unzoom == null)
                {
                    _unzoom = new BasicCommand(() => { Unzoom(); }, IsZoomed);
                }

                return _unzoom;
            }
        }

        /// <summary>
        /// Removing the handler from the incoming model before adding it keeps a single
        /// subscription when the same model is set twice.
        /// </summary>
        public void SetModel(SpectrogramZoomDataModel zoomSetup)
        {
            zoomSetup.UnhookPropertyChanged(OnZoomSetupChanged);
            _zoomSetup = zoomSetup;
            SetZoomSetup();
            _zoomSetup.HookPropertyChanged(OnZoomSetupChanged);
        }

        private void SetZoomSetup()
        {
            // A saved history is adopted only when it is non-empty; an empty saved stack leaves
            // the current history and plot range untouched.
            if (_zoomSetup != null && _spectrogramPlotViewModel != null)
            {
                if (_zoomSetup.ZoomRanges.Count > 0)
                {
                    _zoomRanges = _zoomSetup.ZoomRanges;
                    NotifyPropertyChanged(nameof(IsZoomed));

                    _spectrogramPlotViewModel.CurrentZoomRange = _zoomSetup.CurrentZoomRange;
                    NotifyPropertyChanged(nameof(CurrentZoomRange));

                    OnZoomChanged();
                }
            }
        }

        /// <summary>
        /// Relays zoom data model changes as property change notifications on this object.
        /// </summary>
        private void OnZoomSetupChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(_zoomSetup.ZoomRanges):
                    NotifyPropertyChanged(nameof(_zoomRanges));
                    break;
         
                case nameof(_zoomSetup.CurrentZoomRange):
                    NotifyPropertyChanged(nameof(CurrentZoomRange));
                    break; 
                
                case nameof(_zoomSetup.IsZoomed):
                    NotifyPropertyChanged(nameof(IsZoomed));
                    break;
            }
        }
    }
}
