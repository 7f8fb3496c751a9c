/*
 * Drives replay of spectrogram review data frame by frame. Each navigation method picks a frame
 * from the layout's SpectrogramFrames, discards the previous data request and starts a new one
 * over that frame's XStart to XEnd range. It then moves the averaging start, displayed start and
 * time cursor to match. Calls made on the UI thread are pushed to a thread pool task and return at
 * once, and the work itself runs under _replayLock. While the layout is updated, OnLayoutChanged
 * is unhooked so the controller's own writes don't feed back into it. When the layout has no
 * frames, each navigation method falls back to the base controller's behaviour.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Perception.Components;
using Perception.Interfaces;
using Perception.Interfaces.Components;
using Perception.Interfaces.Data;
using Perception.Interfaces.DisplayLink;
using Perception.SpectralDisplay.Data.ViewModel;

namespace Perception.Spectrogram.Data.ViewModel
{
    public class SpectrogramReviewDataController : ReviewDataController
    {
        /// <summary>
        /// The display layout passed to the constructor, seen through the spectrogram interface; it
        /// comes from an as cast, so it is null when the layout does not implement
        /// ISpectrogramLayout.
        /// </summary>
        private readonly ISpectrogramLayout _spectrogramLayout;
        public SpectrogramReviewDataController(ISpectralDisplayLayout displayLayout, ISpectralDisplaySetup displaySetup, ISpectralDisplaySpectralSetup spectralSetup, System.Collections.ObjectModel.ReadOnlyObservableCollection<IWPFBaseTrace> collection, ILinePlotViewModel linePlot, ISplitCursorsInteractor cursors)
            : base(displayLayout, displaySetup, spectralSetup, collection, linePlot, cursors)
        {
            _spectrogramLayout = displayLayout as ISpectrogramLayout;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
        /// <summary>
        /// Handles the two spectrogram layout properties here and passes every other property
        /// change to the base handler; the two handled cases never reach the base.
        /// </summary>
        protected override void OnLayoutChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(ISpectrogramLayout.SpectrogramFrames):
                    {
                        // A missing or empty frame list leaves the displayed position untouched.
                        if (_spectrogramLayout.SpectrogramFrames == null || _spectrogramLayout.SpectrogramFrames.Count == 0)
                            return;

                        var firstframe = _spectrogramLayout.SpectrogramFrames.FirstOrDefault();
                        var lastframe = _spectrogramLayout.SpectrogramFrames.LastOrDefault();

                        // Keeps the displayed start inside the frame range: with frames spanning 0
                        // to 10, a start of -2 jumps to the first frame and 12 jumps to the last,
                        // while any start from 0 to 10 is left alone.
                        if (_displayLayout.DisplayedStartTime < firstframe.XStart)
                        {
                            SetFrameHome();
                        }
                        else if (_displayLayout.DisplayedStartTime > lastframe.XEnd)
                        {
                            SetFrameEnd();
                        }
                        break;
                    }
                    case nameof(ISpectrogramLayout.SnappedStartTime):
                    {
                        // Copies the snapped start into StartTime, which the frame stepping
                        // methods read as the current position.
                        _spectrogramLayout.StartTime = _spectrogramLayout.SnappedStartTime;
                        break;
                    }
                default:
                    base.OnLayoutChanged(sender, e);
                    break;
            }
        }

        /// <summary>
        /// Requests the first frame's data and moves the averaging start, displayed start and
        /// cursor to that frame's XStart.
        /// </summary>
        public override void SetFrameHome()
        {
            // Called on the UI thread, the method reruns itself on a thread pool thread and
            // returns without waiting, so the caller sees no result yet.
            if (IsUIThread)
            {
                Task.Run(() => SetFrameHome());
                return;
            }
            // Serializes with the other replay operations that take _replayLock, so their dispose,
            // create and start steps don't interleave.
            lock (_replayLock)
            {
                if (_spectrogramLayout?.SpectrogramFrames == null || _spectrogramLayout.SpectrogramFrames.Count == 0)
                {
                    base.SetFrameHome();
                    return;
                }
                var firstframe = _spectrogramLayout.SpectrogramFrames.FirstOrDefault();

                double start = firstframe.XStart;
                ResetAveraging();
                // The earlier request is disposed before a new one is created; if creation fails,
                // the method returns with averaging reset, no request running and the display
                // position unchanged.
                DisposeLastRequest();

                if (!CreateDataRequest(start, firstframe.XEnd))
                    return;

                _lastRequest.StartAsync();

                // Unhooked so the DisplayedStartTime write below does not re-enter
                // OnLayoutChanged; it is hooked again after the cursor redraw.
                DataController.UnhookPropertyChanged(_displayLayout, OnLayoutChanged);

                this.SpectralSetup.Averaging_StartTime = start;
                this._displayLayout.DisplayedStartTime = start;

                // The cursor start and the average start are both the frame start; the end comes
                // from the current averaging end time.
                this._displayLayout.TimeReference.RedrawCursor(start, start, this.SpectralSetup.Averaging_EndTime, this._displayLayout.CurrentCursorType);

                DataController.HookPropertyChanged(_displayLayout, OnLayoutChanged);
            }
        }
        /// <summary>
        /// Mirrors SetFrameHome with the last frame in the list, so the display lands on that
        /// frame's XStart rather than its XEnd.
        /// </summary>
        public override void SetFrameEnd()
        {
            if (IsUIThread)
            {
                Task.Run(() => SetFrameEnd());
                return;
            }
            lock (_replayLock)
            {
                if (_spectrogramLayout?.SpectrogramFrames == null || _spectrogramLayout.SpectrogramFrames.Count == 0)
                {
                    base.SetFrameEnd();
                    return;
                }

                var lastframe = _spectrogramLayout.SpectrogramFrames.LastOrDefault();

                double start = lastframe.XStart;
                ResetAveraging();
                DisposeLastRequest();

                if (!CreateDataRequest(start, lastframe.XEnd))
                    return;

                _lastRequest.StartAsync();

                DataController.UnhookPropertyChanged(_displayLayout, OnLayoutChanged);

                this.SpectralSetup.Averaging_StartTime = start;
                this._displayLayout.DisplayedStartTime = start;

                this._displayLayout.TimeReference.RedrawCursor(start, start, this.SpectralSetup.Averaging_EndTime, this._displayLayout.CurrentCursorType);

                DataController.HookPropertyChanged(_displayLayout, OnLayoutChanged);
            }
        }
        /// <summary>
        /// Steps forward from the layout's StartTime to the first frame, in list order, whose
        /// XStart is greater.
        /// </summary>
        public override void CalulateNextFrame()
        {
            if (IsUIThread)
            {
                Task.Run(new Action(CalulateNextFrame));
                return;
            }
            lock (_replayLock)
            {
                if (_spectrogramLayout?.SpectrogramFrames == null || _spectrogramLayout.SpectrogramFrames.Count == 0)
                {
                    base.CalulateNextFrame();
                    return;
                }

                var currentStart = _displayLayout.StartTime;

                // With frames starting at 0, 1 and 2 and a StartTime of 1, this picks the frame at
                // 2; a StartTime at or past the last XStart finds nothing, and the method returns
                // without changing anything.
                var frame = _spectrogramLayout.SpectrogramFrames.FirstOrDefault(f => f.XStart > currentStart);

                if (frame == null)
                    return;

                double start = frame.XStart;
                ResetAveraging();
                DisposeLastRequest();

                if (!CreateDataRequest(start, frame.XEnd))
                    return;

                _lastRequest.StartAsync();

                DataController.UnhookPropertyChanged(_displayLayout, OnLayoutChanged);

                this.SpectralSetup.Averaging_StartTime = start;
                this._displayLayout.DisplayedStartTime = start;

                this._displayLayout.TimeReference.RedrawCursor(start, start, this.SpectralSetup.Averaging_EndTime, this._displayLayout.CurrentCursorType);

                DataController.HookPropertyChanged(_displayLayout, OnLayoutChanged);
            }
        }
        /// <summary>
        /// Steps back from StartTime to the last frame, in list order, whose XStart is smaller.
        /// </summary>
        public override void CalulatePreviousFrame()
        {
            if (IsUIThread)
            {
                Task.Run(new Action(CalulatePreviousFrame));
                return;
            }
            lock (_replayLock)
            {
                if (_spectrogramLayout?.SpectrogramFrames == null || _spectrogramLayout.SpectrogramFrames.Count == 0)
                {
                    base.CalulatePreviousFrame();
                    return;

                }


                var currentStart = _displayLayout.StartTime;

                // With frames at 0, 1 and 2 and a StartTime of 1, this picks the frame at 0; a
                // StartTime at or before the first XStart finds nothing, and nothing changes.
                var frame = _spectrogramLayout.SpectrogramFrames.LastOrDefault(f => f.XStart < currentStart);

                if (frame == null)
                    return;

                double start = frame.XStart;
                ResetAveraging();
                DisposeLastRequest();

                if (!CreateDataRequest(start, frame.XEnd))
                    return;

                _lastRequest.StartAsync();

                DataController.UnhookPropertyChanged(_displayLayout, OnLayoutChanged);

                this.SpectralSetup.Averaging_StartTime = start;
                this._displayLayout.DisplayedStartTime = start;

                this._displayLayout.TimeReference.RedrawCursor(start, start, this.SpectralSetup.Averaging_EndTime, this._displayLayout.CurrentCursorType);

                DataController.HookPropertyChanged(_displayLayout, OnLayoutChanged);
            }
        }
        /// <summary>
        /// Forward and rewind reuse the frame stepping above.
        /// </summary>
        public override void ForwardNextFrame() => CalulateNextFrame();
        public override void RewindPreviousFrame() => CalulatePreviousFrame();
        /// <summary>
        /// Requests an arbitrary starttime to endTime range instead of a frame, with a separate
        /// averaging start, an optional cache clear and the cursor replay mode to apply.
        /// </summary>
        public void ManualRequest(double starttime, double averageStart, double endTime, bool clearCache, ReplayModeType replayMode = ReplayModeType.Realtime)
        {
            if (IsUIThread)
            {
                Task.Run(() => ManualRequest(starttime, averageStart, endTime, clearCache, replayMode));
                return;
            }
            lock (_replayLock)
            {
                // Without an ISpectralDisplayTrace as the active trace nothing happens, not even
                // the averaging reset.
                if (!(this._displayLayout.ActiveTrace is ISpectralDisplayTrace t))
                {
                    return;
                }
                ResetAveraging();
                // The cache is cleared only when asked, after the averaging reset and before the
                // old request is disposed.
                if (clearCache)
                {
                    ClearCache();
                }

                DisposeLastRequest();

                if (!CreateDataRequest(starttime, endTime))
                    return;

                _lastRequest.StartAsync();

                DataController.UnhookPropertyChanged(_displayLayout, OnLayoutChanged);

                this.SpectralSetup.Averaging_StartTime = averageStart;
                // The active trace works out the displayed start from both the request start and
                // the averaging start.
                this._displayLayout.DisplayedStartTime = t.DisplayedStartTime(starttime, averageStart);

                this._displayLayout.TimeReference.RedrawCursor(starttime, averageStart, this.SpectralSetup.Averaging_EndTime, this._displayLayout.CurrentCursorType);

                this._displayLayout.TimeReference.CursorReplayMode = replayMode;
                DataController.HookPropertyChanged(_displayLayout, OnLayoutChanged);
            }
        }
    }
}
