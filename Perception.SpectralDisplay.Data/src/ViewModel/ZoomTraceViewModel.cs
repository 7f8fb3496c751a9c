/*
 * A trace view model for the zoom view that passes all inputs to ReviewTraceViewModel, rejects a
 * null line plot and keeps it, then calls SetFrame once during construction.
 */
#region Using Directives

using System;
using Perception.Interfaces.Components;

#endregion

namespace Perception.SpectralDisplay.Data.ViewModel
{
    internal class ZoomTraceViewModel : ReviewTraceViewModel
    {
        readonly ILinePlotViewModel _linePlotViewModel;

        public ZoomTraceViewModel(ISpectralDisplayLayout displayLayout, ISpectralDisplaySetup displaySetup, ISpectralDisplaySpectralSetup spectralSetup, ILinePlotViewModel linePlot, ISpectralDisplayTrace trace, ISplitCursorsInteractor cursors) : base(displayLayout, displaySetup, spectralSetup, linePlot, trace, cursors)
        {
            _linePlotViewModel = linePlot ?? throw new ArgumentNullException(nameof(linePlot));
            SetFrame();
        }

        protected override void DisposeInternal(bool disposing)
        {
            base.DisposeInternal(disposing);
        }
    }
}
