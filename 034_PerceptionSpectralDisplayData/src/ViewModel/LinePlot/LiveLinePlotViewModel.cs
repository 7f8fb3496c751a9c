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

        public LiveLinePlotViewModel(ISpectralDisplayLayout displayLayout, ISpectralDisplaySetup displaySetup, ISpectralDisplaySpectralSetup spectralSetup, IViewCaptionViewModel caption)
            : base(displayLayout, displaySetup, spectralSetup, caption)
        {
            var traces = displayLayout?.ActivePage?.Traces;
            if (traces != null)
                _dataController = new LiveDataController(displayLayout, displaySetup, spectralSetup, traces, this);
        }

        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
                _dataController?.Dispose();
            base.DisposeInternal(disposing);
        }
    }
}
