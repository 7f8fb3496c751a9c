/*
 * Builds and owns the line-plot child view models of a spectral display: review, live, zoom and
 * alternate zoom. Each is created lazily from the shared domain model and disposed when its view
 * is switched off or live state ends. Selected property changes from the toolbar, the display
 * layout and the review plot are re-raised as this object's own notifications so bindings see
 * them. Zoom history lives in the display layout as two stacks of ZoomRectangle, ZoomValues and
 * AltZoomValues. The add, remove, update and clear methods work on the top entry and raise the
 * matching Last notification.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Perception.Components;
using Perception.Core.Extensions;
using Perception.Core.Property;
using Perception.Interfaces;
using Perception.Interfaces.Components;
using Perception.Interfaces.DisplayLink;
using Perception.SpectralDisplay.Data.Model;
using Perception.SpectralDisplay.Data.ViewModel.LinePlot;

using LiveDisplayState = Perception.Interfaces.LiveState;
using SpectralDisplayLiveBehavior = Perception.Interfaces.Components.SpectralDisplayLiveBehaviour;
#endregion

namespace Perception.SpectralDisplay.Data.ViewModel
{
    /// <summary>
    /// Contains the plots of an Spectral Display.
    /// </summary>
    public class VisualizationViewModel : BaseVisualizationViewModel, ISpectralDisplayVisualizationViewModel
    {
        #region Variables

        /// <summary>
        /// Copied into ShowViewMenu of every caption model created here; the constructor always
        /// overwrites the initial true.
        /// </summary>
        private readonly bool _supportsMultiView = true;
        private readonly ISpectralDisplayDomainModel _model;
        /// <summary>
        /// Created on first read of ReviewViewModel and hooked so its ReplayLink changes are
        /// forwarded; the main zoom reuses its dialogs.
        /// </summary>
        private ILinePlotViewModel _reviewViewModel;
        /// <summary>
        /// Exists only while the layout's live state has the Active flag; the layout change handler
        /// can dispose it early.
        /// </summary>
        private ILinePlotViewModel _liveViewModel;
        /// <summary>
        /// Starts true and is only stored and returned; nothing in this class reads it or raises a
        /// notification for it.
        /// </summary>
        private bool _reviewActive = true;
        /// <summary>
        /// Created when ZoomActive becomes true and disposed when it becomes false.
        /// </summary>
        private ZoomLinePlotViewModel _zoomViewModel;
        /// <summary>
        /// Created when AltZoomActive becomes true and disposed when it becomes false.
        /// </summary>
        private ZoomLinePlotViewModel _altZoomViewModel;
        /// <summary>
        /// Owned here: the setter disposes a replaced instance and DisposeInternal disposes the
        /// last one.
        /// </summary>
        private IReplayControl _replayControl;
        private eSplit _splitMode;

        private readonly ISpectralToolbarViewModel _spectralToolbarViewModel;

        /// <summary>
        /// Shared with the review and both zoom plots so all of them work on the same cursors.
        /// </summary>
        private readonly ISplitCursorsInteractor _cursors;
        private readonly ICursorsViewModelContainer _cursorsViewModel;
        private bool _zoomActive;
        private bool _altZoomActive;
        /// <summary>
        /// Backing field for ActiveView, the view the context menu was opened over.
        /// </summary>
        private ViewType _contextMenuView;
        /// <summary>
        /// Backing field for ToolBarVisibility; its default is Visibility.Visible until
        /// ShowControlBar changes.
        /// </summary>
        private Visibility _visibility;

        /// <summary>
        /// Backing field for RevertZoom; starts null.
        /// </summary>
        private string _revertZoom;
        #endregion

        #region Construction

        /// <summary>
        /// Creates a new instance of <see cref="VisualizationViewModel"/>.
        /// </summary>
        /// <param name="model">A <see cref="ISpectralDisplayDomainModel"/> containing all the model of a <see name="IDisplay"/>.</param>
        /// <param name="DisplaySetup">A <see cref="ISpectralDisplayLayout"/> holding the layout configuration of the <see name="IDisplay"/>.</param>
        /// <param name="supportsMultiView">Deternmines if this display allows switching between First/Second or Overlapped layouts.</param>
        
        public VisualizationViewModel(ISpectralDisplayDomainModel model, ISpectralDisplayLayout DisplaySetup,
            ISpectralToolbarViewModel spectralToolbarViewModel, ISplitCursorsInteractor cursors, ICursorsViewModelContainer cursorsViewModel, bool supportsMultiView) : base(DisplaySetup)
        {
            // The model may be null at construction, which the hook below tolerates, but most
            // members dereference it without a check.
            _model = model;

            _spectralToolbarViewModel = spectralToolbarViewModel;
            _cursors = cursors;
            _cursorsViewModel = cursorsViewModel;

            _supportsMultiView = supportsMultiView;

            // Both subscriptions made here are undone in DisposeInternal; without that, the
            // toolbar and layout would keep calling into a disposed object.
            _spectralToolbarViewModel.HookPropertyChanged(OnSpectralToolBarViewModelChanged);
            _model?.DisplayLayout.HookPropertyChanged(OnDisplayLayoutChanged);
        }

        /// <summary>
        /// Default implementation.
        /// </summary>
        protected override void DisposeInternal(Boolean disposing)
        {
            // Event handlers are detached first so no notification reaches this object while its
            // children are being torn down.
            if (disposing)
            {
                _spectralToolbarViewModel.UnhookPropertyChanged(OnSpectralToolBarViewModelChanged);
                _model.DisplayLayout.UnhookPropertyChanged(OnDisplayLayoutChanged);
                // Each child is released only if it was created; children still null are skipped.
                _reviewViewModel.UnhookPropertyChanged(OnReviewViewModelChanged);
                // Each disposed child field is set to null, so the lazy getters would rebuild
                // rather than return a disposed object; they also return null once IsDisposed or
                // IsDisposing is set.
                _replayControl?.Dispose();
                _replayControl = null;
                _reviewViewModel?.Dispose();
                _reviewViewModel = null;

                _liveViewModel?.Dispose();
                _liveViewModel = null;

                _zoomViewModel?.Dispose();
                _zoomViewModel = null;

                _altZoomViewModel?.Dispose();
                _altZoomViewModel = null;
            }
            // Base cleanup runs last, after all children are released.
            base.DisposeInternal(disposing);
        }

        #endregion

        #region Events Handlers
        /// <summary>
        /// ReplayLink on this class reads through the review plot, so a ReplayLink change there is
        /// re-raised under the same name here.
        /// </summary>
        protected void OnReviewViewModelChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(ReplayLink):
                    NotifyPropertyChanged(nameof(ReplayLink));
                    break;
            }
        }

        /// <summary>
        /// Only the toolbar's SpectralSetupMoreNotification change is re-raised; every other
        /// toolbar property is ignored.
        /// </summary>
        private void OnSpectralToolBarViewModelChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "SpectralSetupMoreNotification":
                    NotifyPropertyChanged("SpectralSetupMoreNotification");
                    break;
            }
        }

        private void OnDisplayLayoutChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(ISpectralDisplayLayout.LiveBehaviour):
                    {
                        // The live plot is dropped when the live state lacks Active and the
                        // behaviour does not carry both AutomaticNewLiveFrames and
                        // SweepLiveFrames. For example, inactive with only AutomaticNewLiveFrames
                        // set disposes it, while inactive with both flags keeps it. LiveViewModel
                        // still returns null while inactive and builds a new plot once Active
                        // returns.
                        var state = DisplayLayout.LiveState;
                        var behavior = DisplayLayout.LiveBehaviour;
                        if (((state & LiveDisplayState.Active) != LiveDisplayState.Active) &&
                            (behavior & (SpectralDisplayLiveBehavior.AutomaticNewLiveFrames | SpectralDisplayLiveBehavior.SweepLiveFrames)) !=
                            (SpectralDisplayLiveBehavior.AutomaticNewLiveFrames | SpectralDisplayLiveBehavior.SweepLiveFrames))
                        {
                            _liveViewModel?.Dispose();
                            _liveViewModel = null;
                        }
                        NotifyPropertyChanged(nameof(ISpectralDisplayLayout.LiveBehaviour));
                    }
                    break;
                case nameof(ISpectralDisplayLayout.OngoingRecording):
                    {
                        // Same live plot release rule as for a LiveBehaviour change, here
                        // triggered by a change of the recording state.
                        var state = DisplayLayout.LiveState;
                        var behavior = DisplayLayout.LiveBehaviour;
                        if (((state & LiveDisplayState.Active) != LiveDisplayState.Active) &&
                            (behavior & (SpectralDisplayLiveBehavior.AutomaticNewLiveFrames | SpectralDisplayLiveBehavior.SweepLiveFrames)) !=
                            (SpectralDisplayLiveBehavior.AutomaticNewLiveFrames | SpectralDisplayLiveBehavior.SweepLiveFrames))
                        {
                            _liveViewModel?.Dispose();
                            _liveViewModel = null;
                        }
                        NotifyPropertyChanged(nameof(ISpectralDisplayLayout.OngoingRecording));
                    }
                    break;
                // The pane row and column are computed from DisplayStyle, so both are re-raised
                // when it changes.
                case nameof(DisplayStyle):
                    NotifyPropertyChanged(nameof(SpectralPaneColumn));
                    NotifyPropertyChanged(nameof(SpectralPaneRow));
                    break;

                case nameof(ISpectralDisplayLayout.ShowControlBar):
                    // Only displays built by SpectralDisplayFactory follow ShowControlBar; for
                    // other factories ToolBarVisibility is left unchanged.
                    if (DisplayLayout.Factory is SpectralDisplayFactory)
                        ToolBarVisibility = DisplayLayout.ShowControlBar ? Visibility.Visible : Visibility.Collapsed;
                    break;
            }
        }

        #endregion

        #region Public members

        /// <summary>
        /// These three pass-throughs return null when no model was given.
        /// </summary>
        public ISpectralDisplaySpectralSetup SpectralSetup => _model?.SpectralSetup;

        public ISpectralDisplayLayout DisplayLayout => _model?.DisplayLayout;

        public ISpectralDisplaySetup DisplaySetup => _model?.DisplaySetup;

        /// <summary>
        /// Reading this creates the review plot on first use through ReviewViewModel.
        /// </summary>
        public IReplayDataLink ReplayLink => ReviewViewModel.ReplayLink;

        public eSplit SplitMode
        {
            get { return _splitMode; }
            set
            {
                // A notification is raised only on an actual change, as in the other setters here.
                if (_splitMode == value)
                    return;
                _splitMode = value;
                NotifyPropertyChanged("SplitMode");
            }
        }

        public bool ZoomActive
        {
            get { return _zoomActive; }
            set 
            {
                if (_zoomActive == value)
                    return;
                
                _zoomActive = value;
                // A zoom plot is built only once per activation; setting true again returns early
                // because the flag is unchanged.
                if (value)
                {
                    if (_zoomViewModel == null)
                    {
                        IViewCaptionModel zoomCaptionModel = new ViewCaptionModel(ViewType.Zoom) { ShowViewMenu = _supportsMultiView };
                        var zoomCaption = new ViewCaptionViewModel(_model.DisplayLayout, zoomCaptionModel);

                        // The main zoom shares the review plot's cursor dialog and window
                        // selection dialog, so it reads the review plot from its field and expects
                        // it to exist already as a BaseLinePlotViewModel.
                        var zoomPlot = _reviewViewModel as BaseLinePlotViewModel;
                        _zoomViewModel = new ZoomLinePlotViewModel(_model.DisplayLayout, _model.DisplaySetup, _model.SpectralSetup, _cursors, _cursorsViewModel, this, zoomCaption, zoomPlot.CursorDialogViewModel, zoomPlot.WindowSelectionDialogViewModel);
                    }
                }
                else
                {
                    _zoomViewModel?.Dispose();
                    _zoomViewModel = null;
                }
                // Both the flag and the plot are re-raised, because bindings to ZoomViewModel must
                // see the new or removed instance.
                NotifyPropertyChanged("ZoomActive");
                NotifyPropertyChanged("ZoomViewModel");
            }
        }

        public bool AltZoomActive
        {
            get { return _altZoomActive; }
            set
            {
                if (_altZoomActive == value)
                    return;

                _altZoomActive = value;
                if (value)
                {
                    if (_altZoomViewModel == null)
                    {
                        IViewCaptionModel altZoomCaptionModel = new ViewCaptionModel(ViewType.AltZoom) { ShowViewMenu = _supportsMultiView };
                        var altZoomCaption = new ViewCaptionViewModel(_model.DisplayLayout, altZoomCaptionModel);
                        // Unlike the main zoom, the alternate zoom gets null for both dialogs.
                        _altZoomViewModel = new ZoomLinePlotViewModel(_model.DisplayLayout, _model.DisplaySetup, _model.SpectralSetup, _cursors, _cursorsViewModel, this, altZoomCaption, null, null);
                    }
                }
                else
                {
                    _altZoomViewModel?.Dispose();
                    _altZoomViewModel = null;
                }
                NotifyPropertyChanged("AltZoomActive");
                NotifyPropertyChanged("AltZoomViewModel");
            }
        }

        public bool ReviewActive
        {
            get { return _reviewActive; }
            set
            {
                // No notification is raised here, unlike the other setters.
                if (_reviewActive == value) return;
                _reviewActive = value;
            }
        }

        /// <summary>
        /// Gets or sets the current view the user has the context menu invoked over. This enables contextual command enablement/disablement or visibility.
        /// </summary>
        public ViewType ActiveView
        {
            set
            {
                // Setting the same view again does nothing; a change raises ActiveView so context
                // menu command state can be re-evaluated.
                if (_contextMenuView == value) return;
                _contextMenuView = value;
                NotifyPropertyChanged(nameof(ActiveView));
            }
            get
            {
                return _contextMenuView;
            }
        }

        public bool SupportsMultiView => _supportsMultiView;

        public Visibility ToolBarVisibility
        {
            set
            {
                // Raised only on change; the layout handler writes it when ShowControlBar changes.
                if (_visibility == value) return;
                _visibility = value;
                NotifyPropertyChanged(nameof(ToolBarVisibility));
            }
            get { return _visibility; }
        }

        public int SpectralPaneColumn
        {
            get
            {
                var displayStyle = DisplayStyle;

              // Column 2 for HorizontalSplit or VerticalSplit, otherwise 0. Together with
              // SpectralPaneRow, VerticalSplit gives row 2 and column 2, HorizontalSplit gives row
              // 0 and column 2, and VerticalStack gives row 2 and column 0.
              if (displayStyle == SpectrogramDisplayStyle.HorizontalSplit || displayStyle == SpectrogramDisplayStyle.VerticalSplit)
                  return 2;
                return 0;
            }
        }

        public int SpectralPaneRow
        {
            get
            {
                var displayStyle = DisplayStyle;
               // Row 2 for VerticalStack or VerticalSplit, otherwise 0.
               if (displayStyle == SpectrogramDisplayStyle.VerticalStack || displayStyle == SpectrogramDisplayStyle.VerticalSplit)
                    return 2;
                return 0;
            }
        }

        /// <summary>
        /// Gets or sets and instance of a <see cref="IReplayControl"/> that allows controlling review replay.
        /// </summary>
        public IReplayControl ReplayControl
        {
            get { return _replayControl; }
            set
            {
                if (_replayControl == value) return;
                // The new control is stored before the old one is disposed, so while the old one
                // is being disposed the property already returns the replacement.
                var temp = _replayControl;
                _replayControl = value;
                temp?.Dispose();
                temp = null;
                NotifyPropertyChanged(nameof(ReplayControl));
            }
        }

        /// <summary>
        /// Gets the  <see cref="IViewModel"/> of the Spectral Toolbar.
        /// </summary>
        public ISpectralToolbarViewModel SpectralToolbarViewModel => _spectralToolbarViewModel;

        public virtual ILinePlotViewModel ReviewViewModel
        {
            get
            {
                // After disposal starts this returns null instead of rebuilding a plot.
                if (IsDisposed || IsDisposing)
                    return null;

                if (_reviewViewModel == null)
                {

                    IViewCaptionModel reviewCaptionModel = new ViewCaptionModel(ViewType.Review) { ShowViewMenu = _supportsMultiView };
                    var reviewCaption = new ViewCaptionViewModel(_model.DisplayLayout, reviewCaptionModel);
                    // The layout itself is passed as the active trace provider through an as cast,
                    // so this argument is null if the layout does not implement
                    // IActiveTraceProvider.
                    _reviewViewModel = _model.DisplayLayout.Factory.CreateReviewLinePlotViewModel(_model.DisplayLayout, _model.DisplaySetup, _model.SpectralSetup, _model.DisplayLayout as IActiveTraceProvider, _cursors, _cursorsViewModel, reviewCaption);
                    _reviewViewModel.HookPropertyChanged(OnReviewViewModelChanged);
                    // ReplayLink reads through this plot, so it is re-raised once the plot exists.
                    NotifyPropertyChanged("ReplayLink");
                }
                return _reviewViewModel;
            }
        }

        public virtual ILinePlotViewModel LiveViewModel
        {
            get
            {
                if (IsDisposed || IsDisposing)
                    return null;
                // Without the Active flag this returns null even if a plot is still held, for
                // example one kept because both sweep flags were set.
                if ((DisplayLayout.LiveState & LiveDisplayState.Active) != LiveDisplayState.Active)
                    return null;

                if (_liveViewModel == null)
                {
                    IViewCaptionModel liveCaptionModel = new ViewCaptionModel(ViewType.Live) { ShowViewMenu = _supportsMultiView };
                    var liveCaption = new ViewCaptionViewModel(_model.DisplayLayout, liveCaptionModel);
                    // The live plot is built directly as a LiveLinePlotViewModel rather than
                    // through the layout's factory.
                    _liveViewModel = new LiveLinePlotViewModel(_model.DisplayLayout, _model.DisplaySetup, _model.SpectralSetup, liveCaption);
                }
                return _liveViewModel;
            }
        }

        public ILinePlotViewModel ZoomViewModel
        {
            get
            {
                if (IsDisposed || IsDisposing)
                    return null;
                // This getter never creates the zoom plot; only ZoomActive does.
                return _zoomViewModel;
            }
        }

        public ILinePlotViewModel AltZoomViewModel
        {
            get
            {
                if (IsDisposed || IsDisposing)
                    return null;
                // This getter never creates the alternate zoom plot; only AltZoomActive does.
                return _altZoomViewModel;
            }
        }

        /// <summary>
        /// Going back needs at least two entries and undoing needs one. With one zoom stored,
        /// CanUnZoom is true and CanZoomBack is false.
        /// </summary>
        public bool CanZoomBack => PreviousZoomValue != null;
        
        public bool CanAltZoomBack => PreviousAltZoomValue != null;

        public bool CanAltUnZoom => LastAltZoomValue != null;

        public bool CanUnZoom => LastZoomValue != null;

        public ZoomRectangle ZoomValue
        {
            get
            {
                // Returns the same top entry as LastZoomValue, but it is raised separately,
                // through UpdateZoomValues.
                if (_model.DisplayLayout.ZoomValues.Count == 0)
                    return null;
                return _model.DisplayLayout.ZoomValues[_model.DisplayLayout.ZoomValues.Count - 1];
            }
        }

        public ZoomRectangle LastZoomValue
        {
            get
            {
                if (_model.DisplayLayout.ZoomValues.Count == 0)
                    return null;
                return _model.DisplayLayout.ZoomValues[_model.DisplayLayout.ZoomValues.Count -1];
            }
        }

        public ZoomRectangle PreviousZoomValue
        {
            get
            {
                // Second entry from the top: with stack A, B, C this returns B; with fewer than
                // two entries it returns null.
                if (_model.DisplayLayout.ZoomValues.Count < 2)
                    return null;
                return _model.DisplayLayout.ZoomValues[_model.DisplayLayout.ZoomValues.Count - 2];
            }
        }

        public ZoomRectangle PreviousAltZoomValue
        {
            get
            {
                // Same rule as PreviousZoomValue, applied to the alternate zoom stack.
                if (_model.DisplayLayout.AltZoomValues.Count < 2)
                    return null;
                return _model.DisplayLayout.AltZoomValues[_model.DisplayLayout.AltZoomValues.Count - 2];
            }
        }

        public ZoomRectangle LastAltZoomValue
        {
            get
            {
                if (_model.DisplayLayout.AltZoomValues.Count == 0)
                    return null;
                return _model.DisplayLayout.AltZoomValues[_model.DisplayLayout.AltZoomValues.Count - 1];
            }
        }

        public string RevertZoom
        {
            get { return _revertZoom; }
            set
            {
                if (_revertZoom == value)
                    return;
                _revertZoom = value;
                NotifyPropertyChanged(nameof(RevertZoom));
            }
        }

        public ISpectralDisplayVisualizationViewModel SpectralPane => this;

        public void AddZoomValues(ZoomWindowType zoomWindowType, ZoomRectangle rect)
        {
            // Any window type other than Zoom is handled as the alternate zoom.
            if (zoomWindowType == ZoomWindowType.Zoom)
            {
                // Duplicates are checked with Equals against every stored entry, not only the top,
                // so an equal rectangle anywhere in the stack blocks the add.
                bool exists = _model.DisplayLayout.ZoomValues.Any(z => z.Equals(rect));
                if (!exists)
                {
                    // A new rectangle is stored with only the four percentages copied, so later
                    // changes to the caller's rect do not alter the history.
                    _model.DisplayLayout.ZoomValues.Add(new ZoomRectangle()
                    {
                        MinFrequencyPercentage = rect.MinFrequencyPercentage,
                        MaxFrequencyPercentage = rect.MaxFrequencyPercentage,
                        MinAmplitudePercentage = rect.MinAmplitudePercentage,
                        MaxAmplitudePercentage = rect.MaxAmplitudePercentage
                    });
                    NotifyPropertyChanged(nameof(LastZoomValue));

                    // The review plot's current amplitude range is saved on the new top entry;
                    // this is skipped if the review plot was not created or is not a
                    // BaseLinePlotViewModel.
                    var plot = _reviewViewModel as BaseLinePlotViewModel;
                    if (plot != null)
                    {
                        StoreZoomBaseAmplitude(ZoomWindowType.Zoom, plot.MinimumAmplitude, plot.MaximumAmplitude);
                    }
                }
            }
            else
            {
                // Same duplicate check and copy for the alternate stack; the base amplitude also
                // comes from the review plot.
                bool exists = _model.DisplayLayout.AltZoomValues.Any(z => z.Equals(rect));
                if (!exists)
                {
                    _model.DisplayLayout.AltZoomValues.Add(new ZoomRectangle()
                    {
                        MinFrequencyPercentage = rect.MinFrequencyPercentage,
                        MaxFrequencyPercentage = rect.MaxFrequencyPercentage,
                        MinAmplitudePercentage = rect.MinAmplitudePercentage,
                        MaxAmplitudePercentage = rect.MaxAmplitudePercentage
                    });
                    NotifyPropertyChanged(nameof(LastAltZoomValue));

                    var plot = _reviewViewModel as BaseLinePlotViewModel;
                    if (plot != null)
                    {
                        StoreZoomBaseAmplitude(ZoomWindowType.AltZoom, plot.MinimumAmplitude, plot.MaximumAmplitude);
                    }
                }
            }
        }

        public void RemoveLastZoomValues(ZoomWindowType zoomWindowType)
        {
            if (zoomWindowType == ZoomWindowType.Zoom)
            {
                // Popping an empty stack does nothing and raises no notification.
                if (_model.DisplayLayout.ZoomValues.Count > 0)
                {
                    _model.DisplayLayout.ZoomValues.RemoveAt(_model.DisplayLayout.ZoomValues.Count - 1);
                    NotifyPropertyChanged(nameof(LastZoomValue));
                }
            }
            else
            {
                if (_model.DisplayLayout.AltZoomValues.Count > 0)
                {
                    _model.DisplayLayout.AltZoomValues.RemoveAt(_model.DisplayLayout.AltZoomValues.Count - 1);
                    NotifyPropertyChanged(nameof(LastAltZoomValue));
                }
            }
        }

        public void UpdateZoomValues()
        {
            // Only ZoomValue is raised; no stored value changes.
            NotifyPropertyChanged(nameof(ZoomValue));
        }

        public void UpdateLastZoomValuePercentages(ZoomWindowType zoomWindowType, double minFreqPercentage, double maxFreqPercentage, double minAmpPercentage, double maxAmpPercentage)
        {
            if (zoomWindowType == ZoomWindowType.Zoom)
            {
                var lastZoom = _model.DisplayLayout.ZoomValues.LastOrDefault();
                // An empty stack is ignored, and the top entry is edited in place rather than
                // replaced.
                if (lastZoom != null)
                {
                    // The four values are compared exactly as doubles; the notification is raised
                    // only if at least one differs.
                    if (lastZoom.MinFrequencyPercentage != minFreqPercentage || lastZoom.MaxFrequencyPercentage != maxFreqPercentage || lastZoom.MinAmplitudePercentage != minAmpPercentage || lastZoom.MaxAmplitudePercentage != maxAmpPercentage)
                    {
                        lastZoom.MinFrequencyPercentage = minFreqPercentage;
                        lastZoom.MaxFrequencyPercentage = maxFreqPercentage;
                        lastZoom.MinAmplitudePercentage = minAmpPercentage;
                        lastZoom.MaxAmplitudePercentage = maxAmpPercentage;
                        NotifyPropertyChanged(nameof(LastZoomValue));
                    }
                }
            }
            else
            {
                // Same in-place update and change check for the alternate stack.
                var lastAltZoom = _model.DisplayLayout.AltZoomValues.LastOrDefault();
                if (lastAltZoom != null)
                {
                    if (lastAltZoom.MinFrequencyPercentage != minFreqPercentage || lastAltZoom.MaxFrequencyPercentage != maxFreqPercentage || lastAltZoom.MinAmplitudePercentage != minAmpPercentage || lastAltZoom.MaxAmplitudePercentage != maxAmpPercentage)
                    {
                        lastAltZoom.MinFrequencyPercentage = minFreqPercentage;
                        lastAltZoom.MaxFrequencyPercentage = maxFreqPercentage;
                        lastAltZoom.MinAmplitudePercentage = minAmpPercentage;
                        lastAltZoom.MaxAmplitudePercentage = maxAmpPercentage;
                        NotifyPropertyChanged(nameof(LastAltZoomValue));
                    }
                }
            }
            
        }

        public void StoreZoomBaseAmplitude(ZoomWindowType zoomWindowType, double minAmplitude, double maxAmplitude)
        {
            if (zoomWindowType == ZoomWindowType.Zoom)
            {
                // Writes the base amplitude range onto the current top entry; nothing happens on
                // an empty stack.
                var lastZoom = _model.DisplayLayout.ZoomValues.LastOrDefault();
                if (lastZoom != null)
                {
                    lastZoom.StoredBaseMinAmplitude = minAmplitude;
                    lastZoom.StoredBaseMaxAmplitude = maxAmplitude;
                }
            }
            else
            {
                var lastAltZoom = _model.DisplayLayout.AltZoomValues.LastOrDefault();
                if (lastAltZoom != null)
                {
                    lastAltZoom.StoredBaseMinAmplitude = minAmplitude;
                    lastAltZoom.StoredBaseMaxAmplitude = maxAmplitude;
                }
            }
        }

        public void ClearZoomValues(ZoomWindowType zoomWindowType)
        {
            if (zoomWindowType == ZoomWindowType.Zoom)
            {
                var collection = _model.DisplayLayout.ZoomValues;
                // Clearing an empty stack returns early without raising LastZoomValue.
                if (collection.Count == 0)
                    return;
                collection.Clear();
                NotifyPropertyChanged("LastZoomValue");
            }
            else
            {
                var collection = _model.DisplayLayout.AltZoomValues;
                // Same early return for the alternate stack.
                if (collection.Count == 0)
                    return;
                collection.Clear();
                NotifyPropertyChanged("LastAltZoomValue");
            }
        }
        #endregion
    }
}
