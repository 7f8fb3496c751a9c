/*
 * Stores the cursors, the cursor container and the cursor dialog for the review view. When the
 * layout has an active page with traces and a factory, it asks the factory for the review data
 * controller. It owns that controller, disposing it together with itself, and exposes it as the
 * replay link when it implements IReplayDataLink.
 */
using System;
using Perception.Interfaces;
using Perception.Interfaces.Components;
using Perception.Interfaces.DisplayLink;

namespace Perception.SpectralDisplay.Data.ViewModel.LinePlot
{
    /// <summary>
    /// The line plot of recorded data: its review data controller computes the spectra of the
    /// active page's traces frame by frame, and is the replay link of the display.
    /// </summary>
    public class ReviewLinePlotViewModel : BaseLinePlotViewModel
    {
        private readonly IDisposable _dataController;

        public ReviewLinePlotViewModel(ISpectralDisplayLayout displayLayout, ISpectralDisplaySetup displaySetup, ISpectralDisplaySpectralSetup spectralSetup, ISplitCursorsInteractor cursors, CursorDialogViewModel cursorDialogViewModel, ICursorsViewModelContainer cursorsViewModelContainer, IViewCaptionViewModel caption)
            : base(displayLayout, displaySetup, spectralSetup, caption)
        {
            Cursors = cursors;
            CursorsViewModel = cursorsViewModelContainer;
            CursorDialogViewModel = cursorDialogViewModel;
            var traces = displayLayout?.ActivePage?.Traces;
            // Without traces or a factory no controller is made; the plot then has no data source
            // and ReplayLink is null. A null layout also ends here, because traces is then null.
            if (traces != null && displayLayout.Factory != null)
                _dataController = displayLayout.Factory.CreateReviewDataController(displayLayout, displaySetup, spectralSetup, traces, this, cursors);
        }

        public ISplitCursorsInteractor Cursors { get; }

        public ICursorsViewModelContainer CursorsViewModel { get; }

        /// <summary>
        /// Uses an as cast, so a controller that does not implement the replay interface also gives
        /// null.
        /// </summary>
        public override IReplayDataLink ReplayLink => _dataController as IReplayDataLink;

        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
                _dataController?.Dispose();
            base.DisposeInternal(disposing);
        }
    }
}
