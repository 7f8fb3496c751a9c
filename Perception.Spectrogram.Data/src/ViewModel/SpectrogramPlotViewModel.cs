using System.ComponentModel;
using Perception.Core.Property;
using Perception.Interfaces.Components;

namespace Perception.Spectrogram.Data.ViewModel
{
    /// <summary>
    /// State of the contour plot shared between the plot and the toolbar, menu and zoom view models:
    /// transposition (kept in the spectrogram setup), zoom requests and ranges, and whether there is
    /// an active trace to show. The plot raises SpectrogramZoomRange, UnZoom and ZoomCompleted; the
    /// zoom container answers them.
    /// </summary>
    public class SpectrogramPlotViewModel : PropertyChanged, ISpectrogramPlotViewModel
    {
        private readonly ISpectrogramSetup _spectrogramSetup;
        private readonly ITraceProvider _traceProvider;
        private SpectrogramZoomRange _spectrogramZoomRange;
        private SpectrogramZoomRange _currentZoomRange;
        private bool _isZoomed;
        private bool _unZoom;
        private bool _zoomCompleted;

        public SpectrogramPlotViewModel(ISpectrogramSetup spectrogramSetup, ITraceProvider traceProvider)
        {
            _spectrogramSetup = spectrogramSetup;
            _traceProvider = traceProvider;
            HookPropertyChanged(_spectrogramSetup, OnSpectrogramSetupChanged);
            if (_traceProvider != null)
                HookPropertyChanged(_traceProvider, OnTraceProviderChanged);
        }

        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                UnhookPropertyChanged(_spectrogramSetup, OnSpectrogramSetupChanged);
                if (_traceProvider != null)
                    UnhookPropertyChanged(_traceProvider, OnTraceProviderChanged);
            }

            base.DisposeInternal(disposing);
        }

        public bool IsActiveTracePresent => _traceProvider?.AvailableTraces != null && _traceProvider.AvailableTraces.Count > 0;

        public bool IsTransposed
        {
            get => _spectrogramSetup?.IsTransposed ?? false;
            set
            {
                if (_spectrogramSetup != null)
                    _spectrogramSetup.IsTransposed = value;
            }
        }

        public bool IsZoomed
        {
            get => _isZoomed;
            set
            {
                if (_isZoomed == value) return;
                _isZoomed = value;
                NotifyPropertyChanged(nameof(IsZoomed));
            }
        }

        /// <summary>
        /// The range the user has just zoomed to (set by the plot).
        /// </summary>
        public SpectrogramZoomRange SpectrogramZoomRange
        {
            get => _spectrogramZoomRange;
            set
            {
                _spectrogramZoomRange = value;
                NotifyPropertyChanged(nameof(SpectrogramZoomRange));
            }
        }

        /// <summary>
        /// The range shown now; null when not zoomed.
        /// </summary>
        public SpectrogramZoomRange CurrentZoomRange
        {
            get => _currentZoomRange;
            set
            {
                _currentZoomRange = value;
                NotifyPropertyChanged(nameof(CurrentZoomRange));
            }
        }

        /// <summary>
        /// Set by the plot to ask for the whole range again; reset once handled.
        /// </summary>
        public bool UnZoom
        {
            get => _unZoom;
            set
            {
                _unZoom = value;
                NotifyPropertyChanged(nameof(UnZoom));
            }
        }

        /// <summary>
        /// Set by the plot when a zoom has finished; reset once handled.
        /// </summary>
        public bool ZoomCompleted
        {
            get => _zoomCompleted;
            set
            {
                _zoomCompleted = value;
                NotifyPropertyChanged(nameof(ZoomCompleted));
            }
        }

        public void HighlightCurrentFrame()
        {
            NotifyPropertyChanged(nameof(HighlightCurrentFrame));
        }

        private void OnSpectrogramSetupChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ISpectrogramSetup.IsTransposed))
                NotifyPropertyChanged(nameof(IsTransposed));
        }

        private void OnTraceProviderChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ITraceProvider.AvailableTraces))
                NotifyPropertyChanged(nameof(IsActiveTracePresent));
        }
    }
}
