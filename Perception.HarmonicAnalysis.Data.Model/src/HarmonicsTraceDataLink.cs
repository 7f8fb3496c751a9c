namespace Perception.HarmonicAnalysis.Data.Model
{
    using System;
    using Perception.DataSrc.Core.Interfaces;
    using Perception.HarmonicAnalysis.Data.Interfaces;

    /// <summary>
    /// Links a harmonics trace to the data pool entry of its source.
    /// </summary>
    internal class HarmonicsTraceDataLink : IHarmonicsTraceDataLink
    {
        private IPoolEntryEx _entry;
        private bool _disposed;

        public HarmonicsTraceDataLink(IHATrace trace, IPoolEntryProvider poolEntryProvider)
        {
            Trace = trace;
            PoolEntryProvider = poolEntryProvider;
            PoolEntry = poolEntryProvider?.GetPoolEntry(trace?.SourceName);
        }

        public IHATrace Trace { get; }

        internal IPoolEntryProvider PoolEntryProvider { get; }

        public event EventHandler DataChanged;

        /// <summary>
        /// The data source of the linked entry.
        /// </summary>
        internal virtual RecordingInterface.IDataSrc DataSource
        {
            get { return PoolEntry?.DataSource; }
        }

        /// <summary>
        /// The pool entry this link is linked to.
        /// </summary>
        internal virtual IPoolEntryEx PoolEntry
        {
            get { return _entry; }
            set
            {
                if (_entry != value)
                {
                    Detach(ref _entry);
                    _entry = value;
                    Attach(_entry);
                }
            }
        }

        /// <summary>
        /// Follows the entry's data source changes.
        /// </summary>
        protected void Attach(IPoolEntryEx entry)
        {
            if (entry != null)
                entry.DataSourceChanged += OnDataSourceChanged;
        }

        /// <summary>
        /// Stops following the entry and clears the reference.
        /// </summary>
        protected void Detach(ref IPoolEntryEx entry)
        {
            if (entry != null)
                entry.DataSourceChanged -= OnDataSourceChanged;
            entry = null;
        }

        private void OnDataSourceChanged(object sender, EventArgs e)
        {
            DataChanged?.Invoke(this, EventArgs.Empty);
        }

        public void Dispose()
        {
            if (_disposed)
                return;
            _disposed = true;
            DisposeInternal(true);
        }

        protected virtual void DisposeInternal(bool disposing)
        {
            if (disposing)
                Detach(ref _entry);
        }
    }
}
