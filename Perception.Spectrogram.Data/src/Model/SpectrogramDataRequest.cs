/*
 * Runs one spectrogram frame calculation for a trace view model as a small state machine.
 * StartAsync moves State from Initialized to Loading, awaits the trace's cache call with a token
 * from a private cancellation source, and then settles on Completed, Cancelled or Error. ApplyData
 * is meant to follow a completed start; it blocks the calling thread until the trace's fetch for
 * the same request finishes. Disposing cancels the source, which stops a running start from
 * reaching Completed and makes any later ApplyData return without doing anything.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Perception.Core.Property;
using Perception.Interfaces.Components;
using Perception.Interfaces.Data;
using Perception.Spectrogram.Data.Interfaces;
using Perception.Spectrogram.Data.ViewModel;

namespace Perception.Spectrogram.Data.Model
{
    /// <summary>
    /// One calculation of spectrogram frames for the active trace: started, it computes the frames
    /// of the requested span into the trace's cache (Loading, then Completed, Cancelled or Error);
    /// applied, it makes them the trace's frame collection. Disposing cancels the calculation.
    /// </summary>
    public class SpectrogramDataRequest : PropertyChanged, IDataRequest
    {
        private readonly PropertyChangedProvider.SpectrogramDataControllerBase _controller;
        private readonly ISpectrogramTraceViewModel _trace;
        private readonly SpectralRequestInfo _requestInfo;
        private readonly CancellationTokenSource _cancellation = new CancellationTokenSource();
        private DataRequestState _state = DataRequestState.Initialized;

        public SpectrogramDataRequest(PropertyChangedProvider.SpectrogramDataControllerBase controller, ISpectrogramTraceViewModel trace, in SpectralRequestInfo requestInfo)
        {
            _controller = controller;
            _trace = trace;
            _requestInfo = requestInfo;
        }

        public DataRequestState State
        {
            get => _state;
            private set
            {
                // Writing the current state again raises no notification.
                if (_state == value) return;
                _state = value;
                NotifyPropertyChanged(nameof(State));
            }
        }

        public SpectralRequestInfo RequestInfo => _requestInfo;

        public async Task StartAsync()
        {
            // A disposed request, or one without a trace, goes straight to Cancelled, so ApplyData
            // will then skip it.
            if (IsDisposed || _trace == null)
            {
                State = DataRequestState.Cancelled;
                return;
            }

            State = DataRequestState.Loading;
            try
            {
                // ConfigureAwait(false) lets the state changes after the await, and their
                // PropertyChanged events, run off the calling thread.
                bool cached = await _trace.CacheDataAsync(_requestInfo, _cancellation.Token).ConfigureAwait(false);
                // A cache call that returns false, or one that returns after cancellation was
                // requested, counts as Cancelled rather than Completed.
                State = cached && !_cancellation.IsCancellationRequested ? DataRequestState.Completed : DataRequestState.Cancelled;
            }
            catch (OperationCanceledException)
            {
                State = DataRequestState.Cancelled;
            }
            catch (Exception)
            {
                // Any other failure of the cache call becomes Error instead of escaping, so
                // awaiting StartAsync does not throw for it.
                State = DataRequestState.Error;
            }
        }

        /// <summary>
        /// Only a completed calculation changes the frames shown.
        /// </summary>
        public void ApplyData()
        {
            // A request disposed after completing is skipped too, because disposal sets the
            // cancellation flag.
            if (State != DataRequestState.Completed || _cancellation.IsCancellationRequested) return;

            _trace.GetDataAsync(_requestInfo, _cancellation.Token).Wait();
        }

        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                // Cancelling here is what lets a running StartAsync end as Cancelled.
                _cancellation.Cancel();
            }

            base.DisposeInternal(disposing);
        }
    }
}
