/*
 * Drives live spectral display updates while keeping at most one data request outstanding in
 * _lastRequest. Each trace gets a LiveTraceViewModel. When a trace's data is invalidated, a redraw
 * request is made. LiveDataEndTime reports are gathered by trace name until every trace that has
 * received data has reported. Then a request starting at the earliest end time is created and
 * started. When a request's State reaches a finished value, its data is applied and the request is
 * released, which clears _lastRequest so the next one can be made.
 */
using DevExpress.Mvvm;
using Perception.Core.Diagnostics;
using Perception.EngineCommon;
using Perception.Interfaces;
using Perception.Interfaces.Components;
using Perception.Interfaces.Data;
using Perception.SpectralDisplay.Data.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Perception.Core.Extensions;

namespace Perception.SpectralDisplay.Data.ViewModel {
    public class LiveDataController : DataController {
        public LiveDataController(ISpectralDisplayLayout displayLayout, ISpectralDisplaySetup displaySetup, ISpectralDisplaySpectralSetup spectralSetup, ReadOnlyObservableCollection<IWPFBaseTrace> collection, Perception.SpectralDisplay.Data.ViewModel.LinePlot.BaseLinePlotViewModel linePlot)
            : base(displayLayout, displaySetup, spectralSetup, collection, linePlot, null)
        {

        }

        /// <summary>
        /// Hooks each new trace view model to this controller; Dispose undoes both hooks and casts
        /// every item to LiveTraceViewModel.
        /// </summary>
        protected override ISpectralDisplayTraceDataViewModel CreateLinkedItem(IWPFBaseTrace item) {
            var liveTraceData = new LiveTraceViewModel(_displayLayout, _displaySetup, SpectralSetup, _linePlot, item as ISpectralDisplayTrace);
            liveTraceData.DataInvalidated += new EventHandler(OnDataInvalidated);
            HookPropertyChanged(liveTraceData, OnTraceChanged);
            return liveTraceData;
        }

        private ISpectralDataRequest _lastRequest;
        private object _lastRequestLock = new object();
        /// <summary>
        /// Names of traces that have reported a new LiveDataEndTime since the last request was
        /// triggered; it acts as a barrier.
        /// </summary>
        private HashSet<string> namedBarrier = new HashSet<string>();
        /// <summary>
        /// Returns false and creates nothing while a request is outstanding or updates are
        /// suppressed. Otherwise the window spans one frame, e.g. startTime 2.0 with FrameDuration
        /// 0.5 gives 2.0 to 2.5. The caller must start the request.
        /// </summary>
        public bool CreateDataRequest(double startTime) {
            if (_lastRequest != null) return false;
            if (PreventUpdates) return false;
            _lastRequest = new DataRequest(this, startTime, startTime + _displayLayout.FrameDuration);
            HookPropertyChanged<ISpectralDataRequest>(_lastRequest, OnRequestChanged);
            return true;
        }


        protected override void Dispose(bool disposing) {
            if (disposing) {
                foreach (var td in this) {
                    var ltd = (LiveTraceViewModel)td;
                    UnhookPropertyChanged(ltd, OnTraceChanged);
                    ltd.DataInvalidated -= new EventHandler(OnDataInvalidated);
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Replaces any outstanding request instead of waiting for it, using NaN for both bounds
        /// rather than a frame window, and draws it.
        /// </summary>
        protected override void Redraw(object sender, EventArgs e) {
            if (PreventUpdates) return;
            DisposeLastRequest();
            _lastRequest = new DataRequest(this, Double.NaN, Double.NaN);
            HookPropertyChanged<ISpectralDataRequest>(_lastRequest, OnRequestChanged);
            _lastRequest.DrawAsync();
            
        }

        private void OnDataInvalidated(object sender, EventArgs e) {
            this.Redraw(sender, e);
        }

        /// <summary>
        /// Counts only traces with a positive LiveDataEndTime, so traces that have not received
        /// data never hold back the barrier.
        /// </summary>
        private int DataReceivedCount { get { return this.Count(trace => ((LiveTraceViewModel)trace).LiveDataEndTime > 0); } }

        private void OnTraceChanged(object sender, PropertyChangedEventArgs e) {
            switch (e.PropertyName) {
                case "LiveDataEndTime":
                    lock (SyncRoot) {
                        var signaler = sender as LiveTraceViewModel;
                        namedBarrier.Add(signaler.Name);
                        // With three traces holding data, the first two reports return early and
                        // the third clears the set and continues. Repeat reports from the same
                        // name count once.
                        if (namedBarrier.Count < DataReceivedCount) return;
                        namedBarrier.Clear();
                    }
                    // Runs outside the SyncRoot lock; request creation is guarded separately by
                    // _lastRequestLock.
                    CreateAndStartDataRequest(ActiveTraceStartTime);
                    break;
            }
        }

        private void CreateAndStartDataRequest(double activeTraceStartTime) {
            lock (_lastRequestLock) {
                // If a request is still outstanding, the barrier has already been cleared, so this
                // round of reports yields no request.
                if (_lastRequest == null) {
                    if (CreateDataRequest(activeTraceStartTime)) {
                        _lastRequest.StartAsync();
                    }
                }
            }
        }

        /// <summary>
        /// Get the earliest active trace start time, or 0 as a fallback for an error case
        /// </summary>
        private double ActiveTraceStartTime {
            // Takes the minimum of the positive LiveDataEndTime values, e.g. 4.2 and 3.8 give 3.8,
            // and gives 0 when no trace has data.
            get {
                var deadlines = this
                    .Where(trace => ((LiveTraceViewModel)trace).LiveDataEndTime > 0)
                    .Select(t => ((LiveTraceViewModel)t).LiveDataEndTime);
                return (deadlines != null && deadlines.Count() > 0) ? deadlines.Min() : 0;
            }
        }

        private void DisposeLastRequest() {
            // Unhooks before disposing so that later State changes from the released request no
            // longer reach OnRequestChanged.
            UnhookPropertyChanged(_lastRequest, OnRequestChanged);
            ((object)_lastRequest).Dispose();
            _lastRequest = null;
        }

        private void OnRequestChanged(object sender, PropertyChangedEventArgs e) {
            switch (e.PropertyName) {
                case "State":
                    // Checks the request held in _lastRequest, not the sender.
                    if (IsFinished(_lastRequest)) {
                        _lastRequest.ApplyData();
                        DisposeLastRequest();
                    }
                    break;
            }
        }

        /// <summary>
        /// DataReceived, Complete and Missed all count as finished, so a missed request still has
        /// ApplyData called and frees the slot. Any other state logs a warning and keeps waiting.
        /// </summary>
        private bool IsFinished(IDataRequest lastRequest) {
            if (lastRequest == null) return false;
            switch (lastRequest.State) {
                case DataRequestState.None:
                case DataRequestState.Pending:
                    return false;
                case DataRequestState.DataReceived:
                case DataRequestState.Complete:
                case DataRequestState.Missed:
                    return true;
                default:
                    DiagnosticsLogger.AssertWarning(false, $"State value {lastRequest.State} not handled");
                    return false;
            }
        }
    }
}
