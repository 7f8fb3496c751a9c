using System;
using DataSrcManager;
using Perception.DataSrc.Core.Interfaces;
using RecordingInterface;

namespace Perception.DataSrc.Core
{
    /// <summary>
    /// An entry of the engine's data pool, found by name: its data source and the change of it.
    /// </summary>
    public class PoolEntryEx : IPoolEntryEx, IDisposable
    {
        private PoolEntry _entry;

        protected PoolEntryEx(string name, PoolEntry entry)
        {
            Name = name;
            _entry = entry;
            if (_entry != null)
            {
                _entry.DataSourceChanged += OnEntryDataSourceChanged;
                _entry.DataChanged += OnEntryDataChanged;
            }
        }

        /// <summary>
        /// The pool entry of that name; null when the pool holds none.
        /// </summary>
        public static PoolEntryEx GetPoolEntry(string name)
        {
            PoolEntries entries = new DataManagerClass().PoolEntries;
            if (string.IsNullOrEmpty(name) || !entries.EntryExists(name))
                return null;
            return new PoolEntryEx(name, entries[name]);
        }

        public string Name { get; }

        public IDataSrc DataSource => _entry?.DataSource;

        public event EventHandler DataSourceChanged;
        public event DataChangedHandler OnDataChanged;
        public event DataSourceChangedHandler OnDataSourceChanged;

        /// <summary>
        /// A subscription to the entry: its values come through the entry's data source until cancelled.
        /// </summary>
        public IPoolEntryMinMaxSubscription SubscribeMinMax(int numberOfResults, double interval, MonitorTriggerMode triggerMode, double triggerLevel, int history)
        {
            return new MinMaxSubscription(Name, _entry);
        }

        public void Dispose()
        {
            if (_entry != null)
            {
                _entry.DataSourceChanged -= OnEntryDataSourceChanged;
                _entry.DataChanged -= OnEntryDataChanged;
            }
            _entry = null;
        }

        private void OnEntryDataChanged()
        {
            OnDataChanged?.Invoke(this);
        }

        private void OnEntryDataSourceChanged()
        {
            DataSourceChanged?.Invoke(this, EventArgs.Empty);
            OnDataSourceChanged?.Invoke(this);
        }

        private class MinMaxSubscription : PoolEntryEx, IPoolEntryMinMaxSubscription
        {
            public MinMaxSubscription(string name, PoolEntry entry) : base(name, entry)
            {
            }

            public void CancelSubscription()
            {
                Dispose();
            }

            /// <summary>The subscription hands on the entry's data source as it is, whatever the settings.</summary>
            public void ModifySubscription(int numberOfResults, MonitorTriggerMode triggerMode, double interval, double triggerLevel, int history)
            {
            }
        }
    }
}
