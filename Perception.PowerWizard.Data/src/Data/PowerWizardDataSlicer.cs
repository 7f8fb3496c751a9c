/*
 * Merges the time ranges reported by several data notifiers into contiguous slices. Each DataAdded
 * moves that notifier's latest end forward, and once every notifier has reported, the span from
 * the previous slice end to the smallest latest end is delivered. A one-shot timer, rearmed after
 * each delivered slice and each timeout, forces a slice up to the largest latest end when some
 * notifier lags. Shared state sits behind one lock, while consumers and the outgoing DataAdded
 * event are called outside it, on snapshots. Start resets the slicing state; Stop halts the timer
 * and the notifiers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Perception.Core.Property;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data
{
    /// <summary>
    /// Cuts the data of its registered notifiers into slices all of them have delivered: when
    /// every notifier has data up to a time, the consumers get the slice from the end of the
    /// previous slice to that time. When a notifier stays silent longer than the timeout, the
    /// slice up to the latest data is handed on anyway, naming the first notifier that is missing.
    /// A slicer is a notifier itself, so the slicers of blocks and methods can feed the diagram's.
    /// </summary>
    internal class PowerWizardDataSlicer : PropertyChanged, IPWDataSlicer, IPWDataNotifier
    {
        readonly object _lock = new object();
        readonly IPWAdditionalDataProvider _additionalDataProvider;
        readonly List<IPWDataNotifier> _notifiers = new List<IPWDataNotifier>();
        /// <summary>
        /// Latest end time per notifier; NaN means it has not reported since the last Start or
        /// since it was registered.
        /// </summary>
        readonly Dictionary<IPWDataNotifier, double> _latestEnd = new Dictionary<IPWDataNotifier, double>();
        readonly List<IPWDataConsumer> _consumers = new List<IPWDataConsumer>();
        /// <summary>
        /// End of the last delivered slice and start of the next one; NaN until the first data
        /// after Start arrives.
        /// </summary>
        double _sliceStart = double.NaN;
        bool _running;
        Timer _timer;

        public PowerWizardDataSlicer(IPWAdditionalDataProvider additionalDataProvider)
        {
            _additionalDataProvider = additionalDataProvider;
        }

        /// <summary>
        /// The timeout for the averaging: twice the averaging interval, at least one second.
        /// </summary>
        internal static double GetTimeout(IPWAveragerSettings averagerSettings)
        {
            double interval = averagerSettings?.Interval ?? double.NaN;
            // Example: an interval of 0.3 s gives max(1, 0.6) = 1 s, and 2 s gives 4 s; a missing,
            // NaN or non-positive interval gives 1 s.
            return double.IsNaN(interval) || interval <= 0 ? 1.0 : Math.Max(1.0, 2.0 * interval);
        }

        /// <summary>
        /// Seconds a slice waits for a missing notifier.
        /// </summary>
        public double TimeoutSeconds { get; set; } = 1.0;

        public IReadOnlyList<IPWDataNotifier> RegisteredDataNotifiers
        {
            // Returns a copy so callers can iterate while other threads register or unregister.
            get { lock (_lock) { return _notifiers.ToList(); } }
        }

        /// <summary>
        /// The data providers registered here and in the registered slicers.
        /// </summary>
        public IReadOnlyList<IPWDataProvider> RegisteredDataProviders
        {
            get
            {
                List<IPWDataProvider> providers = new List<IPWDataProvider>();
                foreach (IPWDataNotifier notifier in RegisteredDataNotifiers)
                {
                    // A notifier that is a provider is listed itself, a nested slicer contributes
                    // its own providers recursively, and any other notifier adds nothing.
                    if (notifier is IPWDataProvider provider)
                        providers.Add(provider);
                    else if (notifier is PowerWizardDataSlicer slicer)
                        providers.AddRange(slicer.RegisteredDataProviders);
                }
                return providers;
            }
        }

        public void RegisterDataNotifiers(IReadOnlyList<IPWDataNotifier> dataNotifiers)
        {
            bool changed = false;
            lock (_lock)
            {
                foreach (IPWDataNotifier notifier in dataNotifiers ?? Enumerable.Empty<IPWDataNotifier>())
                {
                    // Skips null, duplicates and the slicer itself, which would feed its own
                    // output back in. A notifier added while running is started at once, and its
                    // NaN end holds back new slices until it reports.
                    if (notifier == null || notifier == this || _notifiers.Contains(notifier))
                        continue;
                    _notifiers.Add(notifier);
                    _latestEnd[notifier] = double.NaN;
                    notifier.DataAdded += OnDataAdded;
                    if (_running)
                        notifier.StartProviding();
                    changed = true;
                }
            }
            // The change event is raised after the lock has been released.
            if (changed)
                NotifyPropertyChanged(nameof(RegisteredDataProviders));
        }

        public void UnregisterDataNotifiers(IReadOnlyList<IPWDataNotifier> dataNotifiers)
        {
            bool changed = false;
            lock (_lock)
            {
                foreach (IPWDataNotifier notifier in dataNotifiers ?? Enumerable.Empty<IPWDataNotifier>())
                {
                    // Remove returns false for unknown notifiers, which are skipped. Removing a
                    // lagging notifier lets the next data event complete a slice without it.
                    if (notifier == null || !_notifiers.Remove(notifier))
                        continue;
                    _latestEnd.Remove(notifier);
                    notifier.DataAdded -= OnDataAdded;
                    changed = true;
                }
            }
            if (changed)
                NotifyPropertyChanged(nameof(RegisteredDataProviders));
        }

        public void RegisterConsumer(IPWDataConsumer consumer)
        {
            lock (_lock)
            {
                if (consumer != null && !_consumers.Contains(consumer))
                    _consumers.Add(consumer);
            }
        }

        public void UnregisterConsumer(IPWDataConsumer consumer)
        {
            lock (_lock)
            {
                _consumers.Remove(consumer);
            }
        }

        IPWDataConsumer[] Consumers { get { lock (_lock) { return _consumers.ToArray(); } } }

        /// <summary>
        /// Starts the notifiers and the slicing.
        /// </summary>
        public void Start()
        {
            // Consumers get Starting before any state is reset, and Started only after every
            // notifier has been started.
            foreach (IPWDataConsumer consumer in Consumers)
                consumer.Starting();
            IPWDataNotifier[] notifiers;
            lock (_lock)
            {
                // Every end goes back to NaN, so the first slice waits for all notifiers again.
                // Start does not check _running, so a second call resets the slicing and starts
                // the notifiers again.
                _running = true;
                _sliceStart = double.NaN;
                foreach (IPWDataNotifier notifier in _notifiers)
                    _latestEnd[notifier] = double.NaN;
                notifiers = _notifiers.ToArray();
                RestartTimer();
            }
            // Notifiers are started outside the lock, so data they report at once can still take
            // the lock in OnDataAdded.
            foreach (IPWDataNotifier notifier in notifiers)
                notifier.StartProviding();
            foreach (IPWDataConsumer consumer in Consumers)
                consumer.Started();
        }

        public void Stop()
        {
            IPWDataNotifier[] notifiers;
            lock (_lock)
            {
                // A second Stop returns early, so consumers get Stopped only once per run.
                if (!_running)
                    return;
                _running = false;
                _timer?.Dispose();
                _timer = null;
                notifiers = _notifiers.ToArray();
            }
            foreach (IPWDataNotifier notifier in notifiers)
                notifier.StopProviding();
            foreach (IPWDataConsumer consumer in Consumers)
                consumer.Stopped();
        }

        void RestartTimer()
        {
            _timer?.Dispose();
            // Converts seconds to milliseconds with a floor of 1; for example, 1.5 s gives 1500.
            // An infinite period makes the timer fire once, and each slice and each timeout rearms
            // it.
            int dueTime = (int)Math.Max(1, TimeoutSeconds * 1000.0);
            _timer = new Timer(OnTimeout, null, dueTime, Timeout.Infinite);
        }

        void OnDataAdded(IPWDataNotifier sender, double startTime, double endTime)
        {
            double sliceStart;
            double sliceEnd;
            lock (_lock)
            {
                // Data from notifiers that are no longer registered, or that arrives while
                // stopped, is dropped.
                if (!_running || !_latestEnd.ContainsKey(sender))
                    return;
                double latest = _latestEnd[sender];
                // Ends only move forward; a report ending earlier than one already seen leaves the
                // stored value unchanged.
                _latestEnd[sender] = double.IsNaN(latest) ? endTime : Math.Max(latest, endTime);
                // The first report after Start sets where the first slice begins.
                if (double.IsNaN(_sliceStart))
                    _sliceStart = startTime;
                if (_latestEnd.Values.Any(double.IsNaN))
                    return;
                // A slice only reaches the point every notifier has passed. Example: from a start
                // of 0, ends of 5 and 3 give the slice 0 to 3, and the next slice starts at 3.
                sliceEnd = _latestEnd.Values.Min();
                // The negated comparison also rejects empty or backward spans.
                if (!(sliceEnd > _sliceStart))
                    return;
                sliceStart = _sliceStart;
                _sliceStart = sliceEnd;
                // Each delivery rearms the timer, so a timeout fires only after a full timeout
                // period without a complete slice.
                RestartTimer();
            }
            Deliver(sliceStart, sliceEnd, PWDataSliceReason.NewData, null);
        }

        void OnTimeout(object state)
        {
            double sliceStart;
            double sliceEnd;
            string firstMissing;
            lock (_lock)
            {
                if (!_running)
                    return;
                // The timer is rearmed first, so timeouts keep coming while the slicer runs, even
                // when nothing is delivered.
                RestartTimer();
                var delivered = _latestEnd.Values.Where(v => !double.IsNaN(v)).ToList();
                if (delivered.Count == 0 || double.IsNaN(_sliceStart))
                    return;
                // The slice runs to the furthest reported end, past any notifiers that lag.
                // Example: from a start of 0, ends of 5 and 3 give 0 to 5, and the notifier at 3
                // is named as missing.
                sliceEnd = delivered.Max();
                if (!(sliceEnd > _sliceStart))
                    return;
                // This is the first registered notifier that has not reported or ends before the
                // slice end. Its provider name is used when it has one, otherwise its ToString,
                // and the name is null when no notifier is behind.
                IPWDataNotifier missing = _notifiers.FirstOrDefault(n => double.IsNaN(_latestEnd[n]) || _latestEnd[n] < sliceEnd);
                firstMissing = (missing as IPWDataProvider)?.Name ?? missing?.ToString();
                sliceStart = _sliceStart;
                // A lagging notifier's older end now lies below the new slice start, so
                // OnDataAdded delivers nothing until every notifier has passed this point.
                _sliceStart = sliceEnd;
            }
            Deliver(sliceStart, sliceEnd, PWDataSliceReason.Timeout, firstMissing);
        }

        void Deliver(double start, double end, PWDataSliceReason reason, string firstMissingDataProvider)
        {
            foreach (IPWDataConsumer consumer in Consumers)
                consumer.DataAvailable(start, end, reason, firstMissingDataProvider);
            // Re-raises the slice as this slicer's own DataAdded, so a parent slicer treats it
            // like any other notifier.
            DataAdded?.Invoke(this, start, end);
        }

        #region IPWDataNotifier

        public event DataAddedEventHandler DataAdded;

        public void StartProviding()
        {
            // Starting a slicer that is already running does nothing.
            if (!_running)
                Start();
        }

        public void StopProviding()
        {
            Stop();
        }

        public bool ProvidingAllowed { get { return true; } }

        #endregion

        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                // Stops first, so neither the timer nor a data event delivers while the notifiers
                // are being detached; consumers are then dropped without being told.
                Stop();
                UnregisterDataNotifiers(RegisteredDataNotifiers);
                lock (_lock)
                {
                    _consumers.Clear();
                }
            }
            base.DisposeInternal(disposing);
        }
    }
}
