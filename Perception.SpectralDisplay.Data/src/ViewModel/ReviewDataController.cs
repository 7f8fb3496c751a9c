/*
 * Drives the data requests for a spectral review and replay display. Each navigation step
 * (recalculate, next, previous, home, end or manual) asks the active trace to turn the current
 * start time and averaging start into a frame window, creates one DataRequest for that window,
 * starts it, and then moves the displayed start time and time cursor to match. At most one tracked
 * request lives in _lastRequest; it is watched through its State property, and when it completes
 * OnRequestChanged applies its data, disposes it and tells the line plot. Property changes from
 * the layout, spectral setup, axes and traces feed back into these steps, and most entry points
 * called on the UI thread re-post themselves to a worker task. Most steps unhook the layout's
 * change handler while they move the cursor, so those writes do not come back through
 * OnLayoutChanged.
 */
using DevExpress.Mvvm;
using Perception.Components;
using Perception.Core;
using Perception.Core.Diagnostics;
using Perception.Core.Extensions;
using Perception.Core.Helpers;
using Perception.Core.Numerics;
using Perception.DataSrc.Core;
using Perception.DataSrc.Core.Interfaces;
using Perception.FFT;
using Perception.Interfaces;
using Perception.Interfaces.Components;
using Perception.Interfaces.Data;
using Perception.Interfaces.DisplayLink;
using Perception.SpectralDisplay.Data.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Numerics;
using System.Threading;
using System.Threading.Tasks;

namespace Perception.SpectralDisplay.Data.ViewModel
{
    /// <summary>
    /// ManualRequest is implemented explicitly, so it is reachable only through
    /// IAveragingReplayDataLink; the frame-stepping methods are public virtual so subclasses can
    /// override them.
    /// </summary>
    public class ReviewDataController : DataController, IAveragingReplayDataLink
    {
        /// <summary>
        /// Raised after a tracked request finishes while the layout's cursor is in Replay mode,
        /// once the request's data has been applied and before the line plot is told.
        /// </summary>
        public event EventHandler NotifyReplay;
        /// <summary>
        /// The one request whose completion is tracked; null when none is outstanding. The
        /// CreateDataRequest overloads set it, and OnRequestChanged or DisposeLastRequest clear it.
        /// </summary>
        protected ISpectralDataRequest _lastRequest;
        /// <summary>
        /// Serialises frame navigation and the check-and-replace of _lastRequest. A C# lock is
        /// re-entrant on one thread, so navigation methods can call SetFrameHome or SetFrameEnd
        /// while already holding it.
        /// </summary>
        protected object _replayLock = new object();

        /// <summary>
        /// The axis objects are stored so that Dispose unhooks the same instances that were hooked,
        /// even if the display setup later exposes different ones.
        /// </summary>
        private ISpectralDisplayXAxisSetup _xAxis;
        private ISpectralDisplayYAxisSetup _yAxis;

        /// <summary>
        /// Names of traces that have reported a new ReviewDataStartTime since the last combined
        /// update. Because it is a set, repeated reports from one trace count once. It is guarded
        /// by SyncRoot in OnTraceChanged.
        /// </summary>
        private HashSet<string> namedBarrier = new HashSet<string>();

        /// <summary>
        /// Hooks the spectral setup, both axis scales and the layout under _replayLock, then asks
        /// for a first frame. Recalculate moves itself to a worker if the constructor runs on the
        /// UI thread, so construction does not wait for the request.
        /// </summary>
        public ReviewDataController(ISpectralDisplayLayout displayLayout, ISpectralDisplaySetup displaySetup, ISpectralDisplaySpectralSetup spectralSetup, ReadOnlyObservableCollection<IWPFBaseTrace> collection, ILinePlotViewModel linePlot, ISplitCursorsInteractor cursors) : base(displayLayout, displaySetup, spectralSetup, collection, linePlot, cursors)
        {
            lock (this._replayLock)
            {
                HookPropertyChanged(this.SpectralSetup, OnSpectralSetupChanged);
                _xAxis = _displaySetup.XScale;
                _yAxis = _displaySetup.YScale;

                HookPropertyChanged(_xAxis, OnXScaleChanged);
                HookPropertyChanged(_yAxis, OnYScaleChanged);

                HookPropertyChanged(_displayLayout, OnLayoutChanged);
            }

            Recalculate();
        }

        protected override void Dispose(bool disposing)
        {
            // Cleanup runs on a worker task, so this method returns before the handlers are
            // unhooked and before base.Dispose runs. Taking _replayLock makes the cleanup wait for
            // any navigation step in progress.
            Task.Run(() =>
            {
                if (disposing)
                {
                    lock (this._replayLock)
                    {
                        UnhookPropertyChanged(this.SpectralSetup, OnSpectralSetupChanged);
                        UnhookPropertyChanged(_xAxis, OnXScaleChanged);
                        UnhookPropertyChanged(_yAxis, OnYScaleChanged);
                        UnhookPropertyChanged(_displayLayout, OnLayoutChanged);

                        _xAxis = null;
                        _yAxis = null;

                        // Each linked trace view model was subscribed in CreateLinkedItem, so both
                        // its DataInvalidated handler and its property-change handler are removed
                        // here.
                        var collection = GetReadOnlyCollection();
                        foreach (var trace in collection)
                        {
                            (trace as ReviewTraceViewModel).DataInvalidated -= OnDataInvalidated;
                            this.UnhookPropertyChanged(trace as ReviewTraceViewModel, OnTraceChanged);
                        }
                    }
                }
                base.Dispose(disposing);
            });
        }

        /// <summary>
        /// Called for each trace added to the collection. When the returned view model invalidates
        /// its data, a full Recalculate follows, and its ReviewDataStartTime changes feed the
        /// barrier in OnTraceChanged.
        /// </summary>
        protected override ISpectralDisplayTraceDataViewModel CreateLinkedItem(IWPFBaseTrace item)
        {
            var itemViewModel = new ReviewTraceViewModel(_displayLayout, _displaySetup, this.SpectralSetup, _linePlot, item as ISpectralDisplayTrace, _cursors);

            itemViewModel.DataInvalidated += OnDataInvalidated;
            this.HookPropertyChanged(itemViewModel, OnTraceChanged);

            return itemViewModel;
        }

        /// <summary>
        /// When PreventUpdates toggles, the frame is rebuilt from scratch with a cursor redraw. If
        /// updates are now prevented, Recalculate returns at once.
        /// </summary>
        protected override void OnPreventUpdatesChanged()
        {
            base.OnPreventUpdatesChanged();
            Recalculate(redraw : true, clearCache : true);
        }

        /// <summary>
        /// When true, StartTime changes keep the per-trace cache, and Recalculate always redraws
        /// the cursor instead of only moving its time.
        /// </summary>
        public bool Snapping { get; set; }
        /// <summary>
        /// Lower bound for the navigation methods: an averaging start before it sends the display
        /// to SetFrameHome. In Recalculate and CalulateNextFrame a NaN value turns that check off.
        /// </summary>
        public virtual double DataStartTime
        {
            get
            {
                return this._displayLayout.StartTimeLimit;
            }
        }

        /// <summary>
        /// Upper bound: a frame window that runs past it is replaced by SetFrameEnd, and
        /// SetFrameEnd passes this value to the trace.
        /// </summary>
        public virtual double DataEndTime
        {
            get
            {
                return this._displayLayout.EndTimeLimit;
            }
        }

        /// <summary>
        /// Asks the active trace where a frame computed from time zero would be displayed, and
        /// returns the end limit minus that offset. For example, EndTimeLimit 20 and a displayed
        /// start of 1.5 give 18.5. With no active trace it falls back to EndTimeLimit.
        /// </summary>
        public double LastFrameStart
        {
            get
            {
                var trace = _displayLayout.ActiveTrace as ISpectralDisplayTrace;
                if (trace == null)
                {
                    return this._displayLayout.EndTimeLimit;
                }

                double displayedStart = 0;
                double dataStartTime = 0, averageStartTime = 0;
                double overlap = this._displayLayout.GetOverlap();
                trace.ManualFrameStart(ref dataStartTime, ref averageStartTime, this._displayLayout.FrameDuration, out displayedStart, overlap);
                return this._displayLayout.EndTimeLimit - displayedStart;
            }
        }

        /// <summary>
        /// Same calculation as LastFrameStart, but it goes through ReplayPreviousStartTime and
        /// measures forward from StartTimeLimit, so StartTimeLimit 0 and a displayed start of 1.5
        /// give 1.5. With no active trace it still returns EndTimeLimit.
        /// </summary>
        public double FirstFrameEnd
        {
            get
            {
                var trace = _displayLayout.ActiveTrace as ISpectralDisplayTrace;
                if (trace == null)
                {
                    return this._displayLayout.EndTimeLimit;
                }

                double displayedStart = 0;
                double dataStartTime = 0, averageStartTime = 0;
                double overlap = this._displayLayout.GetOverlap();
                trace.ReplayPreviousStartTime(ref dataStartTime, ref averageStartTime, this._displayLayout.FrameDuration, out displayedStart, overlap);
                return this._displayLayout.StartTimeLimit + displayedStart;
            }
        }

        public virtual object Data
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Completion handler for the tracked request. Only State changes are considered. A request
        /// that is no longer _lastRequest, because it was disposed or replaced, is ignored, so late
        /// notifications from old requests do nothing.
        /// </summary>
        private void OnRequestChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != "State")
            {
                return;
            }
            var req = sender as ISpectralDataRequest;

            if (req == null)
            {
                return;
            }
            bool isFinished = false;
            // The identity check and the clearing of _lastRequest happen together under the lock,
            // so only one notification can claim a finished request. ApplyData and Dispose then
            // run outside the lock, so navigation is not blocked while data is applied.
            lock (_replayLock)
            {
                if (req != _lastRequest)
                {
                    return;
                }
                else if (this.IsFinished(req))
                {
                    isFinished = true;
                    UnhookPropertyChanged(_lastRequest, OnRequestChanged);
                    _lastRequest = null;
                }
            }

            if (isFinished)
            {
                req.ApplyData();
                req.Dispose();

                if (_displayLayout.CurrentCursorType == CursorType.Replay)
                {
                    NotifyReplay?.Invoke(this, EventArgs.Empty);
                }
                _linePlot?.SpectralDataChanged();
            }
        }

        /// <summary>
        /// Number of traces with a positive ReviewDataStartTime. The barrier in OnTraceChanged
        /// waits until this many distinct traces have reported.
        /// </summary>
        private int DataReceivedCount
        {
            get
            {
                return this.Count(trace => (trace as ReviewTraceViewModel).ReviewDataStartTime > 0);
            }
        }

        /// <summary>
        /// Reacts to layout edits made elsewhere; the navigation steps unhook this handler while
        /// they write the layout themselves.
        /// </summary>
        protected virtual void OnLayoutChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "StartTime":
                    // A new start time also resets the averaging start to that time, then the
                    // frame is rebuilt. In Snapping mode the cache is kept.
                    this.SpectralSetup.UpdateAndResetAverageStartTime(this._displayLayout.StartTime);
                    Recalculate(clearCache : !this.Snapping);
                    break;
                case "DisplayedStartTime":
                    // HasFlag with a combined value is true only when both OnGoing and Tracking
                    // are set, so a move of the displayed start recalculates only during live
                    // tracking.
                    bool isRealtime = this._displayLayout.LiveState.HasFlag(LiveState.OnGoing | LiveState.Tracking) ? true : false;
                    if (isRealtime)
                    {
                        Recalculate();
                    }
                    break;
                case "HorizontalDivisions":
                    // Only the scale changes here, so a scale-update request is sent and the cache
                    // is kept.
                    UpdateScale();
                    break;
                case "OngoingRecording":
                    if (this._displayLayout.UpdateOnAcqChanged)
                    {
                        Recalculate();
                    }
                    break;
            }
        }

        /// <summary>
        /// Builds a request for an explicitly chosen window: data from requestStart up to starttime
        /// plus FrameDuration, with averaging restarted at averageStart. For example, starttime 4,
        /// FrameDuration 0.5 and requestStart 3 request data from 3 to 4.5. Unlike the other steps,
        /// it does not ask the trace for the window, and it sets the cursor's replay mode last.
        /// </summary>
        void IAveragingReplayDataLink.ManualRequest(double starttime, double averageStart, double requestStart, bool clearCache, ReplayModeType replayMode)
        {
            // When called from the UI thread, the same call is re-posted to a worker and this call
            // returns at once; the rest of the method runs on that worker.
            if (IsUIThread)
            {
                Task.Run((Action)(() => {
                    (this as IAveragingReplayDataLink).ManualRequest(starttime, averageStart, requestStart, clearCache, replayMode);
                }));
                return;
            }

            // The old request is disposed first so that CreateDataRequest finds no outstanding
            // request; DisposeLastRequest takes the lock for itself.
            this.DisposeLastRequest();

            lock (_replayLock)
            {
                var trace = _displayLayout.ActiveTrace as ISpectralDisplayTrace;
                if (trace == null)
                {
                    return;
                }

                this.ResetAveraging();
                if (clearCache)
                {
                    this.ClearCache();
                }

                var duration = _displayLayout.FrameDuration;

                var endTime = starttime + duration;

                // If another request was created in the meantime, or updates are prevented,
                // nothing on the display is changed.
                if (!this.CreateDataRequest(requestStart, endTime))
                {
                    return;
                }
                this._lastRequest.StartAsync();

                // Unhooked so that setting DisplayedStartTime below does not come back through
                // OnLayoutChanged and start a second recalculation.
                this.UnhookPropertyChanged(_displayLayout, OnLayoutChanged);

                SpectralSetup.Averaging_StartTime = averageStart;
                this._displayLayout.DisplayedStartTime = trace.DisplayedStartTime(starttime, averageStart);
                this._displayLayout.TimeReference.RedrawCursor(starttime, averageStart, SpectralSetup.Averaging_EndTime, this._displayLayout.CurrentCursorType);
                this._displayLayout.TimeReference.CursorReplayMode = replayMode;


                this.HookPropertyChanged(_displayLayout, OnLayoutChanged);
            }
        }

        /// <summary>
        /// Rebuilds the current frame from the layout's StartTime and the averaging start. It
        /// checks the start bound, asks the trace for the window and starts a request; if the
        /// window runs past DataEndTime, it loads the last frame instead. PreventUpdates is checked
        /// before the thread hop, so nothing is posted while updates are off.
        /// </summary>
        public void Recalculate(bool redraw = false, bool clearCache = true)
        {
            if (this.PreventUpdates)
            {
                return;
            }
            if (IsUIThread)
            {
                Task.Run((Action)(() => {
                    Recalculate(redraw, clearCache);
                }));
                return;
            }

            DisposeLastRequest();

            lock (_replayLock)
            {
                double startTime = _displayLayout.StartTime;
                double averageStart = this.SpectralSetup.Averaging_StartTime;
                var duration = _displayLayout.FrameDuration;
                var overlap = _displayLayout.GetOverlap();
                var trace = _displayLayout.ActiveTrace as ISpectralDisplayTrace;

                if (trace == null)
                {
                    return;
                }

                //If start time is out of bound return on initial condition
                if (!Double.IsNaN(this.DataStartTime))
                {
                    if (FloatCompare.Compare(averageStart, DataStartTime) < 0)
                    {
                        this.SetFrameHome();
                        return;
                    }
                }

                this.ResetAveraging();
                if (clearCache)
                {
                    this.ClearCache();
                }
                double displayedStart = 0;
                // The trace adjusts startTime and averageStart in place and returns
                // displayedStart, which is added to startTime below to give the request's end.
                trace.ManualFrameStart(ref startTime, ref averageStart, duration, out displayedStart, overlap);

                double endTime;
                // Converting NaN to decimal throws OverflowException, so NaN inputs skip the
                // decimal sum and give a NaN end time.
                if (Double.IsNaN(startTime) || Double.IsNaN(displayedStart) || Double.IsNaN(duration))
                {
                    endTime = Double.NaN;
                }
                else
                {
                    // Summed through decimal, which keeps 15 significant digits of each double, so
                    // 0.1 + 0.2 comes out as 0.3 rather than 0.30000000000000004.
                    endTime = (double)((decimal)(startTime)+(decimal)(displayedStart));
                }

                if (!this.CreateDataRequest(startTime, endTime))
                {
                    return;
                }

                this._lastRequest.StartAsync();

                // displayScope is the start of the last duration-long window that ends at endTime.
                // For example, startTime 10, displayedStart 3 and duration 2 give endTime 13 and
                // displayScope 11. It stays NaN if any input is NaN, and the range check below is
                // then skipped.
                double displayScope = Double.NaN;
                if (!Double.IsNaN(startTime) && !Double.IsNaN(displayedStart) && !Double.IsNaN(duration))
                {

                    displayScope = (double)((decimal)(startTime)+(decimal)(displayedStart) - (decimal)(duration));
                }
                if (!Double.IsNaN(displayScope) && !Double.IsNaN(duration))
                {
                    // One sample interval of slack: at 1000 Hz the window may end up to 0.001 past
                    // DataEndTime before it counts as out of range. Beyond that, SetFrameEnd
                    // disposes the request just started and loads the last frame.
                    var lastReviewFrame = this.DataEndTime;
                    var sampleInterval = 1 / _displayLayout.SampleRate;
                    if ((FloatCompare.Compare((displayScope + duration - sampleInterval), lastReviewFrame) > 0))
                    {
                        this.SetFrameEnd();
                        return;
                    }
                }

                // The averaging start and displayed start are written only once the window is
                // known to be in range.
                this.SpectralSetup.Averaging_StartTime = averageStart;
                this._displayLayout.DisplayedStartTime = trace.DisplayedStartTime(displayScope, averageStart);
                this.UnhookPropertyChanged(_displayLayout, OnLayoutChanged);

                // When a redraw is requested or Snapping is on, the cursor is moved and repainted;
                // otherwise only the time reference's time is set to displayScope.
                if (redraw || this.Snapping)
                {
                    this._displayLayout.TimeReference.RedrawCursor(displayScope, averageStart, SpectralSetup.Averaging_EndTime, this._displayLayout.CurrentCursorType);
                }
                else
                {
                    this._displayLayout.TimeReference.UpdateTimeWithoutRedraw(displayScope);
                }

                this.HookPropertyChanged(_displayLayout, OnLayoutChanged);
            }
        }

        /// <summary>
        /// Requests new scale data for the current window, StartTime to StartTime plus
        /// FrameDuration, without recomputing frame timing.
        /// </summary>
        private void UpdateScale(bool clearCache = false)
        {
            if (IsUIThread)
            {
                Task.Run((Action)(() => {
                    UpdateScale(clearCache);
                }));
                return;
            }

            DisposeLastRequest();
            if (clearCache)
            {
                this.ClearCache();
            }
            lock (_replayLock)
            {
                if (this.CreateDataRequest())
                {
                    this._lastRequest.UpdateScaleAsync();
                }
            }
        }

        /// <summary>
        /// Combines start-time reports from the traces: the update fires only once as many distinct
        /// traces have reported as currently have a positive ReviewDataStartTime. For example, with
        /// three such traces: A reports (1 of 3, wait), A again (still 1), B (2), then C (3). The
        /// set is then cleared, and the earliest start and earliest end go to
        /// TryUpdateReviewStartTime.
        /// </summary>
        private void OnTraceChanged(object sender, PropertyChangedEventArgs e)
        {
            double startTime, endTime;
            switch (e.PropertyName)
            {
                case "ReviewDataStartTime":
                    lock (this.SyncRoot)
                    {
                        var traceModel = sender as ReviewTraceViewModel;
                        this.namedBarrier.Add(traceModel.Name);
                        if (this.namedBarrier.Count < this.DataReceivedCount)
                        {
                            return;
                        }
                        // The minimum start and end are read under SyncRoot together with the
                        // barrier reset. The update itself runs on a worker, so the trace's
                        // notification does not wait on _replayLock.
                        this.namedBarrier.Clear();
                        startTime = this.ActiveTraceStartTime;
                        endTime = this.ActiveTraceEndTime;
                    }
                    Task.Run((Action)(() =>
                    {
                        this.TryUpdateReviewStartTime(startTime, endTime);
                    }));
                    break;
            }
        }
        
        /// <summary>
        /// Earliest positive ReviewDataStartTime across the traces. Traces with zero or negative
        /// values are left out, and 0 is returned when none qualify.
        /// </summary>
        private double ActiveTraceStartTime
        {
            get
            {
                var ret = (from trace in this where (trace as ReviewTraceViewModel).ReviewDataStartTime > 0
                           let traceView = trace as ReviewTraceViewModel
                           select traceView.ReviewDataStartTime);

                if (ret != null && ret.Count() != 0)
                {
                    return ret.Min();
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// This also takes the minimum, so it gives the earliest positive ReviewDataEndTime, or 0
        /// when no trace has one.
        /// </summary>
        private double ActiveTraceEndTime
        {
            get
            {
                var ret = (from trace in this where (trace as ReviewTraceViewModel).ReviewDataEndTime > 0
                           let traceView = trace as ReviewTraceViewModel
                           select traceView.ReviewDataEndTime);


                if (ret != null && ret.Count() != 0)
                {
                    return ret.Min();
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// TryEnter is given no timeout, so if _replayLock is busy the update is skipped entirely;
        /// a later combined report from the traces triggers another attempt.
        /// </summary>
        public void TryUpdateReviewStartTime(double startTime, double endTime)
        {
            if(Monitor.TryEnter(this._replayLock))
            {
                try
                {
                    this.UpdateReviewStartTime(startTime, endTime);
                }
                finally
                {
                    Monitor.Exit(this._replayLock);
                }
            }
        }

        /// <summary>
        /// Follows newly arrived data. In replay with no start time yet, it only seeds StartTime.
        /// Spectrogram and non-live layouts mostly stop early. During live tracking it asks the
        /// trace for the new window and then either stops, fires a background request, or replaces
        /// the tracked request and moves the cursor.
        /// </summary>
        public void UpdateReviewStartTime(double startTime, double endTime)
        {
            // HasFlag with combined flags needs every bit set. This branch therefore requires that
            // OnGoing and Tracking are not both set, that Replay and NotTracking are both set, and
            // that StartTime is still NaN.
            if (!this._displayLayout.LiveState.HasFlag(LiveState.OnGoing | LiveState.Tracking) && this._displayLayout.LiveState.HasFlag(LiveState.Replay | LiveState.NotTracking) && Double.IsNaN(this._displayLayout.StartTime))
            {
                // Starts one frame before the reported start when there is room. For example,
                // FrameSize 1024 at 1024 Hz gives a 1 s offset, so a start of 3.2 sets StartTime
                // to 2.2, while a start of 0.5 stays 0.5.
                var timeOffset = (this._displayLayout.FrameSize) * (1 / this._displayLayout.SampleRate);
                this._displayLayout.StartTime = (startTime > timeOffset) ? (startTime - timeOffset) : startTime;
                return;
            }
            else
            if (this._displayLayout is ISpectrogramLayout && this._displayLayout.TrackNewestData && !this.SpectralSetup.AveragingEnabled ||
                this._displayLayout is ISpectrogramLayout && !this._displayLayout.TrackNewestData)
            {
                // A spectrogram layout goes on only when it tracks the newest data with averaging
                // enabled; every other spectrogram case stops here.
                return;
            }
            else if (!this._displayLayout.LiveState.HasFlag(LiveState.OnGoing | LiveState.Tracking))
            {
                return;
            }

            // From here the layout is live and tracking. The frame duration is recomputed from
            // FrameSize and SampleRate and pushed to the time reference before the trace is
            // consulted.
            var sampleRate = this._displayLayout.SampleRate;
            var duration = this._displayLayout.FrameSize * (1 / sampleRate);
            this._displayLayout.TimeReference.Duration = duration;
            var overlap = this._displayLayout.GetOverlap();
            double displayScope;
            double dataStartTime = this._displayLayout.StartTime;
            double averageStartTime = this.SpectralSetup.Averaging_StartTime;
            var hasLastRequest = this._lastRequest != null;

            bool belowLimit = false;
            bool redraw = false;

            var trace = this._displayLayout.ActiveTrace as ISpectralDisplayTrace;
            if (trace == null)
            {
                return;
            }

            // The trace updates dataStartTime, averageStartTime and belowLimit in place and sets
            // redraw; hasLastRequest tells it whether a request is already outstanding.
            trace.UpdateReviewStartTime(startTime, endTime, ref dataStartTime, ref averageStartTime, duration, hasLastRequest, ref belowLimit, overlap, out redraw);

            if (redraw)
            {
                return;
            }

            // The background request is neither stored in _lastRequest nor hooked, so it does not
            // complete through OnRequestChanged, and the tracked request and cursor are left as
            // they are.
            if (belowLimit)
            {
                displayScope = dataStartTime + _displayLayout.FrameDuration;
                var request = new DataRequest(this, dataStartTime, displayScope);
                ((ISpectralDataRequest)request).BackgroundStartAsync();
                return;
            }

            // When reached through TryUpdateReviewStartTime, _replayLock is already held; the
            // re-entrant lock lets DisposeLastRequest take it again.
            this.DisposeLastRequest();

            displayScope = dataStartTime + _displayLayout.FrameDuration;
            if (!this.CreateDataRequest(dataStartTime, displayScope))
            {
                return;
            }

            this._lastRequest.StartAsync();

            this.SpectralSetup.Averaging_StartTime = averageStartTime;

            this.UnhookPropertyChanged(_displayLayout, OnLayoutChanged);
            this._displayLayout.DisplayedStartTime = trace.DisplayedStartTime(dataStartTime, averageStartTime);
            this._displayLayout.TimeReference.RedrawCursor(dataStartTime, averageStartTime, SpectralSetup.Averaging_EndTime, this._displayLayout.CurrentCursorType);
            this.HookPropertyChanged(_displayLayout, OnLayoutChanged);
        }

        /// <summary>
        /// Steps forward one frame. It checks the current averaging start against DataStartTime,
        /// asks the trace for the next window and replaces the tracked request; if the window ends
        /// past DataEndTime, it loads the last frame instead. Unlike the backward, home and end
        /// steps, it does not reset averaging.
        /// </summary>
        public virtual void CalulateNextFrame()
        {
            if (IsUIThread)
            {
                Task.Run((Action)(() => {
                    CalulateNextFrame();
                }));
                return;
            }

            lock (_replayLock)
            {
                var startTime = this._displayLayout.StartTime;
                var averageStart = this.SpectralSetup.Averaging_StartTime;
                var duration = _displayLayout.FrameDuration;
                var overlap = _displayLayout.GetOverlap();
                if (Double.IsNaN(startTime))
                {
                    return;
                }
                var trace = this._displayLayout.ActiveTrace as ISpectralDisplayTrace;
                if (trace == null)
                {
                    return;
                }

                //If start time is out of bound return on initial condition
                if (!Double.IsNaN(this.DataStartTime))
                {
                    if (FloatCompare.Compare(averageStart, DataStartTime) < 0)
                    {
                        this.SetFrameHome();
                        return;
                    }
                }

                double displayedStart = 0;
                trace.ReplayNextStartTime(ref startTime, ref averageStart, duration, out displayedStart, overlap);

                this.DisposeLastRequest();
                if (Double.IsNaN(startTime) || Double.IsNaN(displayedStart) || Double.IsNaN(duration))
                {
                    return;
                }
                // Both NaN checks above have passed, so the decimal conversions here cannot see
                // NaN.
                var endTime = (double)((decimal)(startTime)+(decimal)(displayedStart));

                if (!this.CreateDataRequest(startTime, endTime))
                {
                    return;
                }

                this._lastRequest.StartAsync();
                this.UnhookPropertyChanged(_displayLayout, OnLayoutChanged);


                double displayScope = (double)((decimal)(startTime) + (decimal)(displayedStart) - (decimal)(duration));
                // A plain comparison with no sample-interval slack, unlike the checks in
                // Recalculate and ForwardNextFrame.
                if (displayScope + duration > this.DataEndTime)
                {
                    this.SetFrameEnd();
                    return;
                }

                this.SpectralSetup.Averaging_StartTime = averageStart;

                this._displayLayout.DisplayedStartTime = trace.DisplayedStartTime(displayScope, averageStart);
                this._displayLayout.TimeReference.RedrawCursor(displayScope, averageStart, SpectralSetup.Averaging_EndTime, this._displayLayout.CurrentCursorType);
                this.HookPropertyChanged(_displayLayout, OnLayoutChanged);
            }
        }

        /// <summary>
        /// A forward step that does nothing while a request is outstanding, so repeated calls wait
        /// for the current frame instead of cancelling it. It runs on the calling thread and does
        /// not re-post itself off the UI thread.
        /// </summary>
        public virtual void ForwardNextFrame()
        {
            if (this._lastRequest != null)
            {
                return;
            }
            DisposeLastRequest();

            lock (_replayLock)
            {
                var startTime = this._displayLayout.StartTime;
                var averageStart = this.SpectralSetup.Averaging_StartTime;
                var overlap = _displayLayout.GetOverlap();
                var duration = _displayLayout.FrameDuration;
                if (Double.IsNaN(startTime))
                {
                    return;
                }
                var trace = this._displayLayout.ActiveTrace as ISpectralDisplayTrace;
                if (trace == null)
                {
                    return;
                }

                //If start time is out of bound return on initial condition
                if (FloatCompare.Compare(averageStart, DataStartTime) < 0)
                {
                    this.SetFrameHome();
                    return;
                }

                double displayedStart = 0;
                trace.ReplayNextStartTime(ref startTime, ref averageStart, duration, out displayedStart, overlap);

                if (Double.IsNaN(startTime) || Double.IsNaN(displayedStart) || Double.IsNaN(duration))
                {
                    return;
                }

                var endTime = (double)((decimal)(startTime)+(decimal)(displayedStart));

                if (!this.CreateDataRequest(startTime, endTime))
                {
                    return;
                }

                this._lastRequest.StartAsync();
                UnhookPropertyChanged(_displayLayout, OnLayoutChanged);

                var displayScope = (double)((decimal)(startTime) + (decimal)(displayedStart) - (decimal)(duration));
                var lastReviewFrame = this.DataEndTime;

                // The same one-sample slack as in Recalculate: at 2000 Hz the window may end up to
                // 0.0005 past DataEndTime.
                var compareLimit = 1 / _displayLayout.SampleRate;
                var result = FloatCompare.Compare(displayScope + duration - compareLimit, lastReviewFrame);

                if (result > 0)
                {
                    this.SetFrameEnd();
                    return;
                }

                this.SpectralSetup.Averaging_StartTime = averageStart;
                this._displayLayout.DisplayedStartTime = trace.DisplayedStartTime(displayScope, averageStart);
                this._displayLayout.TimeReference.RedrawCursor(displayScope, averageStart, SpectralSetup.Averaging_EndTime, this._displayLayout.CurrentCursorType);
                this.HookPropertyChanged(_displayLayout, OnLayoutChanged);
            }
        }

        /// <summary>
        /// Steps back one frame. The trace computes the previous window first, and the result is
        /// checked against DataStartTime, so stepping before the first data goes to SetFrameHome.
        /// This path has no end-of-data check.
        /// </summary>
        public virtual void CalulatePreviousFrame()
        {
            if (IsUIThread)
            {
                Task.Run((Action)(() => {
                    CalulatePreviousFrame();
                }));
                return;
            }

            DisposeLastRequest();

            lock (_replayLock)
            {
                var startTime = this._displayLayout.StartTime;
                var averageStart = this.SpectralSetup.Averaging_StartTime;
                var duration = this._displayLayout.FrameDuration;
                var overlap = _displayLayout.GetOverlap();
                if (Double.IsNaN(startTime))
                {
                    return;
                }
                var trace = this._displayLayout.ActiveTrace as ISpectralDisplayTrace;
                if (trace == null)
                {
                    return;
                }

                double displayedStart = 0;
                trace.ReplayPreviousStartTime(ref startTime, ref averageStart, duration, out displayedStart, overlap);

                //If start time is out of bound return on initial condition
                if (FloatCompare.Compare(averageStart, DataStartTime) < 0)
                {
                    this.SetFrameHome();
                    return;
                }
                // Averaging restarts at the new frame before the request is created.
                this.ResetAveraging();

                if (Double.IsNaN(startTime) || Double.IsNaN(displayedStart) || Double.IsNaN(duration))
                {
                    return;
                }
                var endTime = (double)((decimal)(startTime) + (decimal)(displayedStart));

                if (!this.CreateDataRequest(startTime, endTime))
                {
                    return;
                }

                this._lastRequest.StartAsync();

                this.UnhookPropertyChanged(_displayLayout, OnLayoutChanged);

                var displayScope = (double)((decimal)(startTime) + (decimal)(displayedStart) - (decimal)(duration));

                this.SpectralSetup.Averaging_StartTime = averageStart;

                this._displayLayout.DisplayedStartTime = trace.DisplayedStartTime(displayScope, averageStart);
                this._displayLayout.TimeReference.RedrawCursor(displayScope, averageStart, SpectralSetup.Averaging_EndTime, this._displayLayout.CurrentCursorType);
                this.HookPropertyChanged(_displayLayout, OnLayoutChanged);
            }
        }

        /// <summary>
        /// Backward counterpart of ForwardNextFrame. It follows the same steps as
        /// CalulatePreviousFrame, but does nothing while a request is outstanding and runs on the
        /// calling thread.
        /// </summary>
        public virtual void RewindPreviousFrame()
        {
            if (this._lastRequest != null)
            {
                return;
            }

            this.DisposeLastRequest();

            lock (_replayLock)
            {
                var startTime = this._displayLayout.StartTime;
                var averageStart = this.SpectralSetup.Averaging_StartTime;
                var duration = this._displayLayout.FrameDuration;
                var overlap = _displayLayout.GetOverlap();
                if (Double.IsNaN(startTime))
                {
                    return;
                }
                var trace = this._displayLayout.ActiveTrace as ISpectralDisplayTrace;
                if (trace == null)
                {
                    return;
                }

                double displayedStart = 0;
                trace.ReplayPreviousStartTime(ref startTime, ref averageStart, duration, out displayedStart, overlap);

                //If start time is out of bound return on initial condition
                if (FloatCompare.Compare(averageStart, DataStartTime) < 0)
                {
                    this.SetFrameHome();
                    return;
                }
                this.ResetAveraging();

                if (Double.IsNaN(startTime) || Double.IsNaN(displayedStart) || Double.IsNaN(duration))
                {
                    return;
                }
                var endTime = (double)((decimal)(startTime) + (decimal)(displayedStart));

                if (!this.CreateDataRequest(startTime, endTime))
                {
                    return;
                }

                this._lastRequest.StartAsync();

                this.UnhookPropertyChanged(_displayLayout, OnLayoutChanged);

                var displayScope = (double)((decimal)(startTime) + (decimal)(displayedStart) - (decimal)(duration));

                this.SpectralSetup.Averaging_StartTime = averageStart;

                this._displayLayout.DisplayedStartTime = trace.DisplayedStartTime(displayScope, averageStart);
                this._displayLayout.TimeReference.RedrawCursor(displayScope, averageStart, SpectralSetup.Averaging_EndTime, this._displayLayout.CurrentCursorType);
                this.HookPropertyChanged(_displayLayout, OnLayoutChanged);
            }
        }

        /// <summary>
        /// Loads the first frame. The data start and the averaging start both begin at
        /// DataStartTime, and the trace adjusts them into a window. Recalculate and the stepping
        /// methods fall back to this when the averaging start is before the data.
        /// </summary>
        public virtual void SetFrameHome()
        {
            if (IsUIThread)
            {
                Task.Run((Action)(() => {
                    SetFrameHome();
                }));
                return;
            }

            DisposeLastRequest();

            lock (_replayLock)
            {
                var startTime = DataStartTime;
                var averageStart = startTime;
                var duration = _displayLayout.FrameDuration;
                var overlap = _displayLayout.GetOverlap();

                var trace = this._displayLayout.ActiveTrace as ISpectralDisplayTrace;
                if (trace == null)
                {
                    return;
                }
                this.ResetAveraging();

                double displayedStart = 0 ;
                trace.ManualFrameStart(ref startTime, ref averageStart, duration, out displayedStart, overlap);
                if (Double.IsNaN(startTime) || Double.IsNaN(displayedStart) || Double.IsNaN(duration))
                {
                    return;
                }

                // minXaxis holds startTime plus displayedStart and serves as the request's end, as
                // endTime does in the other steps.
                var minXaxis = (double)((decimal)(startTime)+(decimal)(displayedStart));

                if (!this.CreateDataRequest(startTime, minXaxis))
                {
                    return;
                }

                this._lastRequest.StartAsync();

                this.UnhookPropertyChanged(_displayLayout, OnLayoutChanged);

                var displayScope = (double)((decimal)startTime + (decimal)displayedStart - (decimal)duration);

                this.SpectralSetup.Averaging_StartTime = averageStart;

                this._displayLayout.DisplayedStartTime = trace.DisplayedStartTime(displayScope, averageStart);
                this._displayLayout.TimeReference.RedrawCursor(displayScope, averageStart, SpectralSetup.Averaging_EndTime, this._displayLayout.CurrentCursorType);
                this.HookPropertyChanged(_displayLayout, OnLayoutChanged);
            }
        }

        /// <summary>
        /// Loads the last frame: the trace is given DataEndTime and fits the window against it.
        /// Recalculate, CalulateNextFrame and ForwardNextFrame call this when a window would run
        /// past the data.
        /// </summary>
        public virtual void SetFrameEnd()
        {
            if (IsUIThread)
            {
                Task.Run((Action)(() => {
                    SetFrameEnd();
                }));
                return;
            }

            DisposeLastRequest();

            lock (_replayLock)
            {
                var duration = this._displayLayout.FrameDuration;
                double startTime = this._displayLayout.StartTime;
                double averageStart = this.SpectralSetup.Averaging_StartTime;
                var overlap = _displayLayout.GetOverlap();
                var trace = this._displayLayout.ActiveTrace as ISpectralDisplayTrace;
                if (trace == null)
                {
                    return;
                }
                this.ResetAveraging();

                double displayedStart;
                trace.FrameEnd(ref startTime, ref averageStart, duration, out displayedStart, overlap, this.DataEndTime);

                if (Double.IsNaN(startTime) || Double.IsNaN(displayedStart) || Double.IsNaN(duration))
                {
                    return;
                }
                var endTime = (double)((decimal)(startTime) + (decimal)(displayedStart));

                if (!this.CreateDataRequest(startTime, endTime))
                {
                    return;
                }

                this._lastRequest.StartAsync();

                var displayScope = (double)((decimal)(startTime) + (decimal)(displayedStart) - (decimal)(duration));
                this.UnhookPropertyChanged(_displayLayout, OnLayoutChanged);

                this.SpectralSetup.Averaging_StartTime = averageStart;
                this._displayLayout.DisplayedStartTime = trace.DisplayedStartTime(displayScope, averageStart);
                this._displayLayout.TimeReference.RedrawCursor(displayScope, averageStart, SpectralSetup.Averaging_EndTime, this._displayLayout.CurrentCursorType);
                this.HookPropertyChanged(_displayLayout, OnLayoutChanged);
            }
        }

        /// <summary>
        /// Default window for scale, spectrum and redraw requests: StartTime to StartTime plus
        /// FrameDuration, at the layout's current values. Returns false and creates nothing if a
        /// request is outstanding or updates are prevented.
        /// </summary>
        private bool CreateDataRequest()
        {
            if(this._lastRequest != null)
            {
                return false;
            }
            if (this.PreventUpdates)
            {
                return false;
            }
            var endTime = this._displayLayout.StartTime + this._displayLayout.FrameDuration;
            this._lastRequest = new DataRequest(this, this._displayLayout.StartTime, endTime);
            HookPropertyChanged(this._lastRequest, OnRequestChanged);
            return true;
        }
        /// <summary>
        /// Tracks a new request for the given window and hooks its State changes, but does not
        /// start it. It returns false without side effects when a request is already outstanding or
        /// PreventUpdates is set, so callers dispose first and treat false as nothing to do.
        /// </summary>
        public bool CreateDataRequest(double startTime, double endTime)
        {
            if (this._lastRequest != null)
            {
                return false;
            }
            if (this.PreventUpdates)
            {
                return false;
            }
            this._lastRequest = new DataRequest(this, startTime, endTime);
            HookPropertyChanged(this._lastRequest, OnRequestChanged);
            return true;
        }

        /// <summary>
        /// Resets averaging, replaces the tracked request with one for the given window and starts
        /// it, whatever PreventUpdates is. It returns null, so the caller gets no handle;
        /// completion is handled by OnRequestChanged.
        /// </summary>
        public IDataRequest CreateDataRequest(IDataRequestInfo requestInfo)
        {
            this.ResetAveraging();
            this.DisposeLastRequest();

            this._lastRequest = new DataRequest(this, requestInfo.StartTime, requestInfo.EndTime);
            HookPropertyChanged(this._lastRequest, OnRequestChanged);
            this._lastRequest.StartAsync();
            return null;
        }

        /// <summary>
        /// A trace reporting invalid data forces a full rebuild, with the cache cleared and the
        /// cursor redrawn.
        /// </summary>
        private void OnDataInvalidated(object sender, EventArgs e)
        {
            this.Recalculate(redraw: true, clearCache : true); 
        }

        /// <summary>
        /// Runs on a worker: replaces the tracked request with one for the current window and asks
        /// it to draw.
        /// </summary>
        protected override void Redraw(object sender, EventArgs e)
        {
            Task.Run(() =>
            {
                DisposeLastRequest();
                lock (_replayLock)
                {
                    if (this.CreateDataRequest())
                    {
                        (_lastRequest as ISpectralDataRequest).DrawAsync();
                    }
                }
            });
        }

        /// <summary>
        /// Keeps the layout's StartTime and the averaging start equal when averaging-related
        /// settings change. During live tracking with the Live cursor, the averaging start follows
        /// the layout; otherwise the layout's StartTime is set to the averaging start. When the two
        /// already match, the frame is rebuilt directly.
        /// </summary>
        private void OnSpectralSetupChanged(object sender, PropertyChangedEventArgs e)
        {
            var isRealtime = (this._displayLayout.LiveState.HasFlag(LiveState.OnGoing | LiveState.Tracking) && this._displayLayout.CurrentCursorType == CursorType.Live) ? true : false;

            var sampleRate = this._displayLayout.SampleRate;
            var duration = this._displayLayout.FrameSize * (1 / sampleRate);
            var separation = duration * (1 - this.SpectralSetup.Averaging_Overlap);
            var dataLastLimit = this._displayLayout.EndTimeLimit;

            switch (e.PropertyName)
            {
                // When no resync is needed, any averaging change rebuilds the frame with a cursor
                // redraw.
                case "Averaging":
                case "AverageFrameCount":
                case "Averaging_Overlap":
                    {
                        if (this._displayLayout.StartTime != this.SpectralSetup.Averaging_StartTime)
                        {
                            if (isRealtime)
                            {
                                this.SpectralSetup.Averaging_StartTime = this._displayLayout.StartTime;
                            }
                            else
                            {
                                this._displayLayout.StartTime = this.SpectralSetup.Averaging_StartTime;
                            }
                        }
                        else
                        {
                            this.Recalculate(redraw : true, clearCache: true);
                        }
                    }
                    break;
                // Window and frequency settings resync the times only when averaging is on;
                // otherwise the frame is rebuilt without forcing a cursor redraw.
                case "WindowType":
                case "FrequencyAttributtes":
                    {
                        if (this.SpectralSetup.AveragingEnabled && this._displayLayout.StartTime != this.SpectralSetup.Averaging_StartTime)
                        {
                            if (isRealtime)
                            {
                                this.SpectralSetup.Averaging_StartTime = this._displayLayout.StartTime;
                            }
                            else
                            {
                                this._displayLayout.StartTime = this.SpectralSetup.Averaging_StartTime;
                            }
                        }
                        else
                        {
                            this.Recalculate(clearCache : true);
                        }
                    }
                    break;
                case "SpectrumType":
                    {
                        if (this.SpectralSetup.AveragingEnabled)
                        {
                            if (this._displayLayout.StartTime != this.SpectralSetup.Averaging_StartTime)
                            {
                                if (isRealtime)
                                {
                                    this.SpectralSetup.Averaging_StartTime = this._displayLayout.StartTime;
                                }
                                else
                                {
                                    this._displayLayout.StartTime = this.SpectralSetup.Averaging_StartTime;
                                }
                            }
                            else
                            {
                                this.Recalculate(clearCache : true);
                            }
                        }
                        else
                        {
                            this.DisposeLastRequest();
                            if (this.CreateDataRequest())
                            {
                                this._lastRequest.UpdateSpectrumAsync();
                            }
                        }
                    }
                    break;
            }

        }

        /// <summary>
        /// Only these four X-axis properties trigger a scale request, with the cache cleared; other
        /// property names are ignored.
        /// </summary>
        private void OnXScaleChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Style":
                case "AutoScale":
                case "MinimumFrequencyFixed":
                case "MaximumFrequencyFixed":
                    this.UpdateScale(clearCache: true);
                    break;
            }
        }

        /// <summary>
        /// Same rule for the Y axis, with fixed value limits in place of fixed frequency limits.
        /// </summary>
        private void OnYScaleChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Style":
                case "AutoScale":
                case "MinimumValueFixed":
                case "MaximumValueFixed":
                    this.UpdateScale(clearCache : true);
                    break;
            }
        }

        /// <summary>
        /// A request counts as finished in any of the three ready states. A state outside the five
        /// listed logs a warning and counts as unfinished, so that request stays in _lastRequest
        /// until a later step disposes it.
        /// </summary>
        private bool IsFinished(IDataRequest lastRequest)
        {
            if (lastRequest == null)
            {
                return false;
            }

            switch (lastRequest.State)
            {
                case DataRequestState.Idle:
                case DataRequestState.InProgress:
                    return false;
                case DataRequestState.DataReady:
                case DataRequestState.ScaleReady:
                case DataRequestState.DrawReady:
                    return true;
            }

            DiagnosticsLogger.AssertWarning(false, String.Format("State value {0} not handled", lastRequest.State));
            return false;
        }

        /// <summary>
        /// Restarts averaging on every linked trace; null entries and entries without an underlying
        /// trace are skipped.
        /// </summary>
        protected void ResetAveraging()
        {
            var collection = GetReadOnlyCollection();
            foreach (var trace in collection)
            {
                if (trace != null)
                {
                    trace.Trace?.ResetAverage();
                }
            }
        }

        /// <summary>
        /// Drops the cached data of each linked trace, skipping nulls the same way ResetAveraging
        /// does.
        /// </summary>
        protected void ClearCache()
        {
            var collection = GetReadOnlyCollection();
            foreach (var trace in collection)
            {
                if (trace != null)
                {
                    trace.Trace?.ClearCache();
                }
            }
        }

        /// <summary>
        /// Detaches the tracked request under the lock, then disposes it outside the lock. Because
        /// it is unhooked and _lastRequest is cleared first, any later State change from it is
        /// ignored by OnRequestChanged. Does nothing when no request is outstanding.
        /// </summary>
        protected void DisposeLastRequest()
        {
            ISpectralDataRequest disposeRequest = null;
            lock (_replayLock)
            {
                if (_lastRequest != null)
                {
                    UnhookPropertyChanged(_lastRequest, OnRequestChanged);

                    disposeRequest = _lastRequest;
                    _lastRequest = null;
                }
            }

            if (disposeRequest != null)
            {
                disposeRequest.Dispose();
            }
        }
    }
}
