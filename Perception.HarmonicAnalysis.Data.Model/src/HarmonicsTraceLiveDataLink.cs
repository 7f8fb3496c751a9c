namespace Perception.HarmonicAnalysis.Data.Model
{
    using Perception.DataSrc.Core.Interfaces;
    using Perception.HarmonicAnalysis.Data.Interfaces;

    /// <summary>
    /// Harmonics trace data link that uses a live data connection (subscription) for the <see cref="HarmonicsTraceDataLink"/> object.
    /// </summary>
    internal class HarmonicsTraceLiveDataLink : HarmonicsTraceDataLink
    {
        private IPoolEntryMinMaxSubscription _sub = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="HarmonicsTraceLiveDataLink"/> class.
        /// </summary>
        /// <param name="trace">The trace that this data link object is linking for</param>
        /// <param name="poolEntryProvider">The pool entry provider that will provide the pool entries for the harmonics traces</param>
        public HarmonicsTraceLiveDataLink(IHATrace trace, IPoolEntryProvider poolEntryProvider)
            : base(trace, poolEntryProvider)
        {
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                // Goes through the setter so the subscription is cancelled and detached before the
                // base class disposes.
                Subscription = null;
            }

            base.DisposeInternal(disposing);
        }

        #region HarmonicsTraceDataLink implementation

        internal override RecordingInterface.IDataSrc DataSource
        {
            get { return Subscription?.DataSource; }
        }

        #endregion

        /// <summary>
        /// Gets or sets the subscription that is a connection to the pool entry that this data link is linking to
        /// </summary>
        internal IPoolEntryMinMaxSubscription Subscription
        {
            get { return _sub; }
            set
            {
                // Assigning the same subscription again does nothing, so the live subscription is
                // not cancelled and re-attached.
                if (_sub != value)
                {
                    // detach for old
                    var entryToDetach = _sub as IPoolEntryEx;
                    // The old entry is captured before `_sub` is overwritten, so Detach acts on
                    // the previous subscription, not the new one.
                    _sub?.CancelSubscription();

                    _sub = value;
                    Detach(ref entryToDetach);
                    Attach(_sub);
                }
            }
        }

        /// <summary>
        /// Gets or sets the pool entry that this data link is linking to
        /// </summary>
        internal override IPoolEntryEx PoolEntry
        {
            // While subscribed, the subscription itself serves as the entry and takes precedence
            // over the base entry.
            get { return _sub ?? base.PoolEntry; }
            set
            {
                base.PoolEntry = value;

                // Every non-null assignment creates a new subscription, even for the same entry;
                // the setter cancels the previous one.
                if (value != null)
                    Subscription = value.SubscribeMinMax(1, 0.1, RecordingInterface.MonitorTriggerMode.Auto, 0, 10);
                else
                    Subscription = null;
            }
        }
    }
}
