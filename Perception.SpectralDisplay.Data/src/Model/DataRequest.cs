namespace Perception.SpectralDisplay.Data.Model;

using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

using Perception.Core.Property;
using Perception.Interfaces.Data;
using Perception.SpectralDisplay.Data.ViewModel;

/// <summary>
/// Represents a request for data.
/// </summary>
public class DataRequest : PropertyChanged, ISpectralDataRequest
{
    /// <summary>
    /// Thread safety locking object.
    /// </summary>
    private readonly object _lock = new();

    /// <summary>
    /// Thread safety locking object.
    /// </summary>
    private readonly object _stateLock = new();

    /// <summary>
    /// The local reference to the collection of traces.
    /// </summary>
    private DataController? _requests;

    /// <summary>
    /// The current state of this request.
    /// </summary>
    private DataRequestState _state;

    /// <summary>
    /// The time to begin requesting data from.
    /// </summary>
    private readonly double _StartTime;

    /// <summary>
    /// The time to end the data request at.
    /// </summary>
    private readonly double _EndTime;

    /// <summary>
    /// Gets the current state of this request.
    /// </summary>
    private DataRequestState State
    {
        // Reads are not locked; only the forward-only update below is guarded by _stateLock.
        get => _state;
        set
        {
            var updated = false;

            lock (_stateLock)
            {
                // State only moves forward in enum order, so a later, lower value is dropped. Once
                // a request is Completed, a later Cancelled is ignored, and the same holds for any
                // lower state. Reordering the DataRequestState members changes which transitions
                // stick.
                if (_state < value)
                {
                    _state = value;
                    updated = true;
                }
            }

            // The notification is raised outside the lock so that handlers running on it cannot
            // deadlock against another thread setting State.
            if (updated)
            {
                NotifyPropertyChanged(nameof(State));
            }
        }
    }

    /// <inheritdoc/>
    DataRequestState IDataRequest.State => State;

    /// <summary>
    /// Gets the time to begin requesting data from.
    /// </summary>
    public double StartTime => _StartTime;

    /// <exception cref="ArgumentNullException">When <paramref name="traces"/> is null.</exception>
    public DataRequest(DataController traces, double startTime, double endTime)
    {
        if (traces == null)
        {
            throw new ArgumentNullException(nameof(traces));
        }

        // When the controller blocks updates, the request is left with no controller and zero
        // times. Every start, draw and apply call then finds no requests and ends as Cancelled or
        // does nothing.
        if (traces.PreventUpdates)
        {
            return;
        }

        _StartTime = startTime;
        _EndTime = endTime;
        _requests = traces;
    }

    /// <inheritdoc/>
    protected override void DisposeInternal(bool disposing)
    {
        if (disposing)
        {
            // The field is cleared under the same lock GetSafeRequests reads it with, so a
            // snapshot is either the full collection or null, never a half-disposed state.
            lock (_lock)
            {
                _requests = null;
            }
        }

        base.DisposeInternal(disposing);
    }

    /// <summary>
    /// Provides a thread-safe read-only list of request items.
    /// </summary>
    private System.Collections.ObjectModel.ReadOnlyCollection<Perception.Interfaces.Components.ISpectralDisplayTraceDataViewModel>? GetSafeRequests()
    {
        lock (_lock)
        {
            // A read-only snapshot is handed out, so callers can enumerate it after the lock is
            // released.
            return _requests?.GetReadOnlyCollection();
        }
    }

    /// <inheritdoc/>
    Task IDataRequest.StartAsync()
    {
        return StartAsyncInternal();
    }

    private async Task StartAsyncInternal()
    {
        if (IsDisposed)
        {
            return;
        }

        bool failed = false;
        bool succeeded = false;

        // Started is set before the collection check. Even an immediate cancel therefore passes
        // through Started, which keeps the forward-only ordering intact.
        State = DataRequestState.Started;

        // Create a reference to the current datasource collection
        var requests = GetSafeRequests();
        if (requests == null)
        {
            State = DataRequestState.Cancelled;
            return;
        }

        // Start data updates for each datasource
        try
        {
            // All traces fetch concurrently. ToArray starts every task at once, before any of them
            // is awaited.
            var tasks = requests
                .Select(t => t.GetDataAsync(_StartTime, _EndTime))
                .ToArray();

            var results = await Task.WhenAll(tasks);

            // Mixed results give PartiallyCompleted, all true gives Completed, and all false gives
            // Cancelled. An empty collection leaves both flags false and so ends as Cancelled.
            succeeded = results.Any(r => r);
            failed = results.Any(r => !r);
        }
        catch
        {
            // Ignore any possible error during the read
            State = DataRequestState.Cancelled;
            return;
        }

        // If disposed while performing the update do nothing
        if (IsDisposed)
        {
            return;
        }

        // Create a reference to the current datasource collection
        requests = GetSafeRequests();
        if (requests == null)
        {
            State = DataRequestState.Cancelled;
            return;
        }

        // Convert any spectrals for each datasource
        try
        {
            // Conversion into plot points runs only after every fetch has finished, so each trace
            // converts the data it has just received.
            var tasks = requests
                .Select(t => t.ConvertSpectralDataToDataPoints())
                .ToArray();

            await Task.WhenAll(tasks);
        }
        catch
        {
            State = DataRequestState.Cancelled;
            return;
        }

        // According to the above processing determine the final state
        State = succeeded
            ? failed
                ? DataRequestState.PartiallyCompleted
                : DataRequestState.Completed
            : DataRequestState.Cancelled;
    }

    /// <inheritdoc/>
    Task ISpectralDataRequest.BackgroundStartAsync()
    {
        return BackgroundStartAsync();
    }

    /// <summary>
    /// This is the fetch-only variant and performs no conversion to data points. A null collection
    /// is not treated as an early cancel and simply falls through to the final state, which is
    /// Cancelled.
    /// </summary>
    private async Task BackgroundStartAsync()
    {
        if (IsDisposed)
        {
            return;
        }

        bool failed = false;
        bool succeeded = false;

        State = DataRequestState.Started;

        // Create a reference to the current datasource collection
        var requests = GetSafeRequests();
        if (requests != null)
        {
            try
            {
                var tasks = requests
                    .Select(t => t.GetDataAsync(_StartTime, _EndTime))
                    .ToArray();

                var results = await Task.WhenAll(tasks);

                succeeded = results.Any(r => r);
                failed = results.Any(r => !r);
            }
            catch
            {
                // That's all that can happen here.
                State = DataRequestState.Cancelled;
                return;
            }
        }

        // According to the above processing determine the final state
        State = succeeded
            ? failed
                ? DataRequestState.PartiallyCompleted
                : DataRequestState.Completed
            : DataRequestState.Cancelled;
    }

    /// <inheritdoc/>
    Task ISpectralDataRequest.DrawAsync()
    {
        return DrawAsyncInternal();
    }

    /// <summary>
    /// No Started state is set here, and Completed does not depend on any per-trace result. Because
    /// of the forward-only rule, this path cannot overwrite a later state already reached.
    /// </summary>
    private async Task DrawAsyncInternal()
    {
        if (IsDisposed)
        {
            return;
        }

        // Create a reference to the current datasource collection
        var requests = GetSafeRequests();
        if (requests == null)
        {
            State = DataRequestState.Cancelled;
            return;
        }

        // Start plotting the data on each trace
        try
        {
            var tasks = requests
                .Select(t => t.ConvertSpectralDataToDataPoints())
                .ToArray();

            await Task.WhenAll(tasks);

            State = DataRequestState.Completed;
        }
        catch
        {
            // No way to process anything further at this point
            State = DataRequestState.Cancelled;
        }
    }

    /// <inheritdoc/>
    Task ISpectralDataRequest.UpdateSpectrumAsync()
    {
        return UpdateSpectrumAsyncInternal();
    }

    /// <summary>
    /// Triggers the processing of spectral data when the spectrum type has changed that is related to the current data.
    /// </summary>
    private async Task UpdateSpectrumAsyncInternal()
    {
        if (IsDisposed)
        {
            return;
        }

        bool failed = false;
        bool succeeded = false;

        State = DataRequestState.Started;

        // Create a reference to the current datasource collection
        var requests = GetSafeRequests();
        if (requests != null)
        {
            try
            {
                var tasks = requests
                    .Select(t => t.UpdateSpectrumType())
                    .ToArray();

                var results = await Task.WhenAll(tasks);

                succeeded = results.Any(r => r);
                failed = results.Any(r => !r);
            }
            catch
            {
                // That's all that can happen here.
                State = DataRequestState.Cancelled;
                return;
            }
        }

        // Create a reference to the current datasource collection
        requests = GetSafeRequests();
        if (requests != null)
        {
            // Convert any spectrals for each datasource
            try
            {
                var tasks = requests
                    .Select(t => t.ConvertSpectralDataToDataPoints())
                    .ToArray();

                await Task.WhenAll(tasks);
            }
            catch
            {
                // No way to process anything further at this point
                State = DataRequestState.Cancelled;
                return;
            }
        }

        // According to the above processing determine the final state
        State = succeeded
            ? failed
                ? DataRequestState.PartiallyCompleted
                : DataRequestState.Completed
            : DataRequestState.Cancelled;
    }

    /// <inheritdoc/>
    Task ISpectralDataRequest.UpdateScaleAsync()
    {
        return UpdateScaleAsyncInternal();
    }

    /// <summary>
    /// Triggers the processing of spectral data when a scale setting has changed that is related to the current data.
    /// </summary>
    private async Task UpdateScaleAsyncInternal()
    {
        if (IsDisposed)
        {
            return;
        }

        bool failed = false;
        bool succeeded = false;

        State = DataRequestState.Started;

        // Create a reference to the current datasource collection
        var requests = GetSafeRequests();
        if (requests != null)
        {
            try
            {
                var tasks = requests
                    .Select(t => t.UpdateScale())
                    .ToArray();

                var results = await Task.WhenAll(tasks);

                succeeded = results.Any(r => r);
                failed = results.Any(r => !r);
            }
            catch
            {
                // That's all that can happen here.
                State = DataRequestState.Cancelled;
                return;
            }
        }

        // Create a reference to the current datasource collection
        requests = GetSafeRequests();
        if (requests != null)
        {
            // Convert any spectrals for each datasource
            try
            {
                var tasks = requests
                    .Select(t => t.ConvertSpectralDataToDataPoints())
                    .ToArray();

                await Task.WhenAll(tasks);
            }
            catch
            {
                // No way to process anything further at this point
                State = DataRequestState.Cancelled;
                return;
            }
        }

        // According to the above processing determine the final state
        State = succeeded
            ? failed
                ? DataRequestState.PartiallyCompleted
                : DataRequestState.Completed
            : DataRequestState.Cancelled;
    }

    /// <inheritdoc/>
    void IDataRequest.ApplyData()
    {
        // Grab a snapshot of the request list.
        var localRequests = GetSafeRequests();
        if (localRequests == null || localRequests.Count == 0)
        {
            return;
        }

        // ApplyData touches bound view models, so the work is marshalled synchronously onto the UI
        // dispatcher. Without an application, such as in tests, it runs on the calling thread.
        var dispatcher = Application.Current?.Dispatcher;
        if (dispatcher != null && !dispatcher.CheckAccess())
        {
            // Invoke blocks the caller until the apply has finished on the UI thread.
            dispatcher.Invoke(() => Apply(localRequests));
            return;
        }

        Apply(localRequests);
    }

    private void Apply(System.Collections.ObjectModel.ReadOnlyCollection<Perception.Interfaces.Components.ISpectralDisplayTraceDataViewModel> localRequests)
    {
        foreach (var t in localRequests)
        {
            t.ApplyData();
        }
    }
}
