using System;
using Perception.FFT;
using Perception.Interfaces.Components;

namespace Perception.SpectralDisplay.Data.ViewModel
{
    /// <summary>
    /// The data of one trace while live: the frame of the trace's live subscription.
    /// </summary>
    internal class LiveTraceViewModel : TraceDataViewModel
    {
        private readonly ISpectralDisplayTrace _traceModel;

        public LiveTraceViewModel(ISpectralDisplayLayout displayLayout, ISpectralDisplaySetup displaySetup, ISpectralDisplaySpectralSetup spectralSetup, ILinePlotViewModel linePlot, ISpectralDisplayTrace trace)
            : base(displayLayout, displaySetup, spectralSetup, linePlot, trace, null)
        {
            _traceModel = trace;
        }

        public event EventHandler DataInvalidated;

        public override IFFTFrame Frame => _traceModel?.CurrentFrameLive;

        public override string DisplayName => _traceModel?.Name ?? string.Empty;

        public string Name => _traceModel?.Name ?? string.Empty;

        /// <summary>
        /// The end of the live data received so far (0 before any).
        /// </summary>
        public double LiveDataEndTime => Frame?.EndTime ?? 0;
    }
}
