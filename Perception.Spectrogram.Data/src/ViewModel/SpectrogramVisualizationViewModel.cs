/*
 * Adapts a spectrogram display's domain model and several child view models into one bindable
 * surface for a view that shows live and review panes with splitters. The constructor subscribes
 * to change events on the display layout, the spectral toolbar, the spectrogram toolbar and the
 * wrapped spectral visualization model. Each handler re-raises the matching property names on this
 * object so bindings refresh, and DisposeInternal removes the same four subscriptions. Layout
 * geometry properties read and write straight through to the display layout. Zoom members forward
 * to the wrapped visualization model when it acts as a zoom host.
 */
using Perception.Components;
using Perception.Core.Extensions;
using Perception.Core.Property;
using Perception.Interfaces;
using Perception.Interfaces.Components;
using Perception.Interfaces.DisplayLink;
using Perception.SpectralDisplay.Data;
using Perception.SpectralDisplay.Data.ViewModel;
using System.ComponentModel;
using System.Windows;

namespace Perception.Spectrogram.Data.ViewModel
{
    public class SpectrogramVisualizationViewModel : BaseVisualizationViewModel, ISpectralDisplayVisualizationViewModel, IZoomHost
    {
        private readonly ISpectralDisplayDomainModel _model;
        private readonly ISpectralToolbarViewModel _spectralToolbarViewModel;
        private IReplayControl _replayControl;
        private readonly ISpectrogramSetup _SpectrogramSetupDataModel;
        private readonly ISpectrogramViewModel _spectrogramViewModel;
        private readonly ISpectrogramToolbarPropertiesViewModel _spectrogramToolbarPropertiesViewModel;
        private readonly ISpectralDisplayVisualizationViewModel _visualizationViewModel;
        /// <summary>
        /// Backing value for ToolBarVisibility; until first set it holds Visible, the enum's zero
        /// value.
        /// </summary>
        private Visibility _visibility;

        /// <summary>
        /// The spectrogram domain model is the layout source for the base class and the source of
        /// the spectral, display and spectrogram setup objects; the other arguments are child view
        /// models this class forwards to and listens on.
        /// </summary>
        public SpectrogramVisualizationViewModel(ISpectralDisplayVisualizationViewModel visualizationViewModel, ISpectrogramDisplayDomainModel model, ISpectrogramViewModel spectrogramViewModel, ISpectrogramToolbarPropertiesViewModel spectrogramToolbarPropertiesViewModel, ISpectralToolbarViewModel spectralToolbarViewModel) : base(model.DisplayLayout)
        {
            _model = model;
            _visualizationViewModel = visualizationViewModel;
            // Each Hook here is paired with an Unhook in DisposeInternal; a subscription added
            // without the matching removal keeps this object referenced by the event source after
            // disposal.
            _model?.DisplayLayout.HookPropertyChanged(OnDisplayLayoutChanged);

            _spectralToolbarViewModel = spectralToolbarViewModel;
            _spectralToolbarViewModel.HookPropertyChanged(OnSpectralToolBarViewModelChanged);
            // Announces ReplayLink, whose value always comes from the wrapped visualization model;
            // later changes are relayed by OnVisualizationiewModelChanged.
            NotifyPropertyChanged("ReplayLink");
            _visualizationViewModel.HookPropertyChanged(OnVisualizationiewModelChanged);

            // The spectrogram setup is captured once here, so SpectrogramSetup keeps returning
            // this instance even if the model later exposes another.
            _SpectrogramSetupDataModel = model?.SpectrogramSetup;

            _spectrogramViewModel = spectrogramViewModel;
            _spectrogramToolbarPropertiesViewModel = spectrogramToolbarPropertiesViewModel;
            _spectrogramToolbarPropertiesViewModel.HookPropertyChanged(OnSpectrogramToolbarPropertiesViewModelChanged);
        }

        /// <summary>
        /// Releases the four event subscriptions made in the constructor and disposes the current
        /// replay control before the base class finishes; with disposing false only the base runs.
        /// </summary>
        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                _model.DisplayLayout.UnhookPropertyChanged(OnDisplayLayoutChanged);
                _spectralToolbarViewModel.UnhookPropertyChanged(OnSpectralToolBarViewModelChanged);
                _spectrogramToolbarPropertiesViewModel.UnhookPropertyChanged(OnSpectrogramToolbarPropertiesViewModelChanged);
                _visualizationViewModel.UnhookPropertyChanged(OnVisualizationiewModelChanged);
                // This object owns the replay control: the setter disposes each replaced control
                // and this call disposes the last one.
                ReplayControl?.Dispose();
            }

            base.DisposeInternal(disposing);
        }

        /// <summary>
        /// Relays only SpectralSetupMoreNotification from the spectral toolbar; every other
        /// property name is ignored.
        /// </summary>
        private void OnSpectralToolBarViewModelChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(SpectralSetupMoreNotification):
                    NotifyPropertyChanged(nameof(SpectralSetupMoreNotification));

                    break;
            }
        }

        private void OnSpectrogramToolbarPropertiesViewModelChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(SpectrogramSetupMoreNotification):

                    NotifyPropertyChanged(nameof(SpectrogramSetupMoreNotification));

                    break;
            }
        }

        /// <summary>
        /// Maps layout property names to the names of this object's properties that derive from
        /// them, so one layout change can refresh several bindings.
        /// </summary>
        private void OnDisplayLayoutChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(ISpectralDisplayLayout.GridVisible):
                    NotifyPropertyChanged(nameof(GridVisible));

                    break;

                // Both the layout's own name and the derived ControlBarVisibility are raised, so
                // bindings to either one refresh.
                case nameof(ISpectralDisplayLayout.ShowControlBar):
                    NotifyPropertyChanged(nameof(ISpectralDisplayLayout.ShowControlBar));
                    NotifyPropertyChanged(nameof(ControlBarVisibility));

                    break;

                // A style change refreshes all four grid sizes and both splitter visibilities,
                // since the splitter getters are computed from DisplayStyle.
                case nameof(ISpectralDisplayLayout.DisplayStyle):
                    NotifyPropertyChanged(nameof(LeftColumnWidth));
                    NotifyPropertyChanged(nameof(RightColumnWidth));
                    NotifyPropertyChanged(nameof(TopRowHeight));
                    NotifyPropertyChanged(nameof(BottomRowHeight));
                    NotifyPropertyChanged(nameof(VerticalSplitterVisibility));
                    NotifyPropertyChanged(nameof(HorizontalSplitterVisibility));

                    break;

                case nameof(ISpectralDisplayLayout.OngoingRecording):
                    NotifyPropertyChanged(nameof(OngoingRecording));

                    break;
            }
        }

        /// <summary>
        /// ReplayLink has no local copy, so re-raising its name makes bindings read the new value
        /// through the wrapped model.
        /// </summary>
        protected void OnVisualizationiewModelChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(ReplayLink):
                    NotifyPropertyChanged(nameof(ReplayLink));

                    break;
            }
        }

        public ISpectralDisplaySpectralSetup SpectralSetup => _model?.SpectralSetup;

        public ISpectralDisplayLayout DisplayLayout => _model?.DisplayLayout;

        public ISpectralDisplaySetup DisplaySetup => _model?.DisplaySetup;

        public IReplayDataLink ReplayLink => _visualizationViewModel.ReplayLink;

        public ISpectrogramSetup SpectrogramSetup => _SpectrogramSetupDataModel;

        /// <summary>
        /// Replacing the control disposes the previous one. Assigning the instance already held
        /// does nothing, so reassigning it never disposes the control in use. Assigning null
        /// disposes the current control.
        /// </summary>
        public IReplayControl ReplayControl
        {
            get { return _replayControl; }
            set
            {
                if (_replayControl == value)
                {
                    return;
                }

                // The field is switched before the old control is disposed, so anything reacting
                // to that disposal already sees the new control in place.
                var tmp = _replayControl;
                _replayControl = value;
                tmp?.Dispose();
                tmp = null;

                NotifyPropertyChanged(nameof(ReplayControl));
            }
        }

        public ISpectralToolbarViewModel SpectralToolbarViewModel => _spectralToolbarViewModel;

        public ISpectrogramToolbarPropertiesViewModel SpectrogramToolbarPropertiesViewModel => _spectrogramToolbarPropertiesViewModel;

        public ISpectrogramViewModel SpectrogramViewModel => _spectrogramViewModel;

        /// <summary>
        /// Passed on from the toolbars: the view opens the matching settings when these change.
        /// </summary>
        public object SpectralSetupMoreNotification => _spectralToolbarViewModel?.SpectralSetupMoreNotification;

        /// <summary>
        /// Like SpectralSetupMoreNotification, this is null when the toolbar view model is null,
        /// and OnSpectrogramToolbarPropertiesViewModelChanged re-raises it.
        /// </summary>
        public object SpectrogramSetupMoreNotification => _spectrogramToolbarPropertiesViewModel?.SpectrogramSetupMoreNotification;

        public ILinePlotViewModel ReviewViewModel => _visualizationViewModel.ReviewViewModel;

        /// <summary>
        /// Exposes the wrapped spectral visualization model itself; its live, review and zoom view
        /// models are also surfaced through this class.
        /// </summary>
        public ISpectralDisplayVisualizationViewModel SpectralPane => _visualizationViewModel;

        public ILinePlotViewModel LiveViewModel => _visualizationViewModel.LiveViewModel;

        /// <summary>
        /// Returns this same instance.
        /// </summary>
        public SpectrogramVisualizationViewModel VisualizationViewModel { get { return this; } }

        /// <summary>
        /// Stores the value and also pushes it to the wrapped visualization model so both hold the
        /// same toolbar state; an unchanged value returns early and raises nothing.
        /// </summary>
        public Visibility ToolBarVisibility
        {
            get { return _visibility; }

            set
            {
                if (_visibility == value)
                {
                    return;
                }

                _visibility = value;
                ((VisualizationViewModel)_visualizationViewModel).ToolBarVisibility = _visibility;

                NotifyPropertyChanged(nameof(ToolBarVisibility));
            }
        }

        /// <summary>
        /// Computed on every read from the layout flag: true gives Visible, false gives Collapsed,
        /// never Hidden.
        /// </summary>
        public Visibility ControlBarVisibility => DisplayLayout.ShowControlBar ? Visibility.Visible : Visibility.Collapsed;

        /// <summary>
        /// The four grid sizes are pass-throughs to the display layout with no storage here. Their
        /// setters raise nothing themselves; this object re-raises them only when the layout
        /// reports a DisplayStyle change.
        /// </summary>
        public GridLength LeftColumnWidth
        {
            get
            {
                return _model.DisplayLayout.LeftColumnWidth;
            }

            set
            {
                _model.DisplayLayout.LeftColumnWidth = value;
            }
        }

        public GridLength RightColumnWidth
        {
            get
            {
                return _model.DisplayLayout.RightColumnWidth;
            }

            set
            {
                _model.DisplayLayout.RightColumnWidth = value;
            }
        }

        public GridLength TopRowHeight
        {
            get
            {
                return _model.DisplayLayout.TopRowHeight;
            }

            set
            {
                _model.DisplayLayout.TopRowHeight = value;
            }
        }

        public GridLength BottomRowHeight
        {
            get
            {
                return _model.DisplayLayout.BottomRowHeight;
            }

            set
            {
                _model.DisplayLayout.BottomRowHeight = value;
            }
        }

        /// <summary>
        /// The vertical splitter shows only for the two side-by-side styles: LiveLeftReviewRight
        /// gives Visible, while LiveTopReviewBottom or any other style gives Collapsed.
        /// </summary>
        public Visibility VerticalSplitterVisibility
        {
            get
            {
                return
                    _model.DisplayLayout.DisplayStyle == SpectrogramDisplayStyle.LiveRightReviewLeft ||
                    _model.DisplayLayout.DisplayStyle == SpectrogramDisplayStyle.LiveLeftReviewRight
                    ? Visibility.Visible
                    : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Counterpart of VerticalSplitterVisibility for the stacked styles LiveTopReviewBottom and
        /// LiveBottomReviewTop, so at most one of the two splitters is visible for any style.
        /// </summary>
        public Visibility HorizontalSplitterVisibility
        {
            get
            {
                return
                    _model.DisplayLayout.DisplayStyle == SpectrogramDisplayStyle.LiveBottomReviewTop ||
                    _model.DisplayLayout.DisplayStyle == SpectrogramDisplayStyle.LiveTopReviewBottom
                    ? Visibility.Visible
                    : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// The zoom members forward to the wrapped visualization model. Reads fall back to false,
        /// null or an empty string when the model or the forwarded value is null, and setters do
        /// nothing unless the wrapped model implements IZoomHost.
        /// </summary>
        public bool ZoomActive
        {
            get => ((IZoomHost)_visualizationViewModel)?.ZoomActive ?? false;
            set
            {
                if (_visualizationViewModel is IZoomHost zoomHost)
                {
                    zoomHost.ZoomActive = value;
                }
            }
        }

        public bool AltZoomActive
        {
            get => ((IZoomHost)_visualizationViewModel)?.AltZoomActive ?? false;
            set
            {
                if (_visualizationViewModel is IZoomHost zoomHost)
                {
                    zoomHost.AltZoomActive = value;
                }
            }
        }

        public bool CanZoomBack => ((IZoomHost)_visualizationViewModel)?.CanZoomBack ?? false;

        public bool CanUnZoom => ((IZoomHost)_visualizationViewModel)?.CanUnZoom ?? false;
        
        public bool CanAltZoomBack => ((IZoomHost)_visualizationViewModel)?.CanAltZoomBack ?? false;

        public bool CanAltUnZoom => ((IZoomHost)_visualizationViewModel)?.CanAltUnZoom ?? false;

        public ILinePlotViewModel ZoomViewModel => ((IZoomHost)_visualizationViewModel)?.ZoomViewModel;

        public ILinePlotViewModel AltZoomViewModel => ((IZoomHost)_visualizationViewModel)?.AltZoomViewModel;

        public ZoomRectangle LastZoomValue => ((IZoomHost)_visualizationViewModel)?.LastZoomValue;

        public ZoomRectangle LastAltZoomValue => ((IZoomHost)_visualizationViewModel)?.LastAltZoomValue;

        public string RevertZoom
        {
            get => ((IZoomHost)_visualizationViewModel)?.RevertZoom ?? "";
            set 
            {
                if (_visualizationViewModel is IZoomHost zoomHost)
                {
                    zoomHost.RevertZoom = value;
                }
            }
        }
    }
}
