/*
 * Supplies one trace's review-mode data by reading through to the trace model rather than storing
 * values. Frame is the model's current frame, both names come from the model, and the review span
 * bounds fall back to NaN when the model is absent. Subclasses call SetFrame after the model's
 * frame changes so bindings fetch Frame again, and OnDataInvalidated to raise DataInvalidated. The
 * split cursors interactor goes to the base constructor.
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
    /// The data of one trace in review: the frame the trace computed for the reviewed time.
    /// </summary>
    internal class ReviewTraceViewModel : TraceDataViewModel
    {
        private readonly ISpectralDisplayTrace _traceModel;

        public ReviewTraceViewModel(ISpectralDisplayLayout displayLayout, ISpectralDisplaySetup displaySetup, ISpectralDisplaySpectralSetup spectralSetup, ILinePlotViewModel linePlot, ISpectralDisplayTrace trace, ISplitCursorsInteractor cursors)
            : base(displayLayout, displaySetup, spectralSetup, linePlot, trace, cursors)
        {
            _traceModel = trace;
        }

        public event EventHandler DataInvalidated;

        public override IFFTFrame Frame => _traceModel?.CurrentFrame;

        public override string DisplayName => _traceModel?.Name ?? string.Empty;

        public string Name => _traceModel?.Name ?? string.Empty;

        /// <summary>
        /// The span the trace's recorded data covers (NaN when not known).
        /// </summary>
        public double ReviewDataStartTime => _traceModel?.ReviewDataStartTime ?? double.NaN;

        /// <summary>
        /// NaN rather than 0 marks an unknown end, so any comparison with it is false instead of
        /// placing the span at time zero.
        /// </summary>
        public double ReviewDataEndTime => _traceModel?.ReviewDataEndTime ?? double.NaN;

        /// <summary>
        /// Shows the trace's current frame.
        /// </summary>
        protected void SetFrame()
        {
            // Frame reads through to the model, so raising the notification is all bindings need
            // to fetch the new frame.
            NotifyPropertyChanged(nameof(Frame));
        }

        protected void OnDataInvalidated()
        {
            // The null-conditional call skips raising when nothing has subscribed.
            DataInvalidated?.Invoke(this, EventArgs.Empty);
        }
    }
}
