using System;
using Perception.Interfaces;
using Perception.Interfaces.Components;

namespace Perception.SpectralDisplay.Data.ViewModel.LinePlot
{
    /// <summary>
    /// The line plot of live data: its live data controller computes the spectra of the newest
    /// data of the active page's traces.
    /// </summary>
    public class LiveLinePlotViewModel : BaseLinePlotViewModel
    {
        private readonly LiveDataController _dataController;
        private readonly ISpectralDisplayLayout _displayLayout;

        public LiveLinePlotViewModel(ISpectralDisplayLayout displayLayout, ISpectralDisplaySetup displaySetup, ISpectralDisplaySpectralSetup spectralSetup, IViewCaptionViewModel caption)
            : base(displayLayout, displaySetup, spectralSetup, caption)
        {
            _displayLayout = displayLayout;
            var traces = displayLayout?.ActivePage?.Traces;
            if (traces != null)
                _dataController = new LiveDataController(displayLayout, displaySetup, spectralSetup, traces, this);
        }

        /// <summary>Holds the live spectra as they are: the layout takes no new data until Defrost.</summary>
        public void FreezeLive()
        {
            if (_displayLayout != null)
                _displayLayout.PreventUpdates = true;
        }

        /// <summary>Lets the live spectra follow the newest data again.</summary>
        public void Defrost()
        {
            if (_displayLayout != null)
                _displayLayout.PreventUpdates = false;
        }

        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
                _dataController?.Dispose();
            base.DisposeInternal(disposing);
        }
    }
}
