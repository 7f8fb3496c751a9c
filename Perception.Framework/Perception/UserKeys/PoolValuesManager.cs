using System;
using System.Collections.Generic;
using DataSrcManager;

namespace Perception.UserKeys
{
    /// <summary>
    /// Sets named values (a number with its unit, or a text) in the engine's data pool, each under the
    /// manager's prefix, and removes the ones it set.
    /// </summary>
    public class PoolValuesManager : IDisposable
    {
        private readonly DataManager _dataManager = new DataManagerClass();
        private readonly List<string> _names = new List<string>();

        /// <summary>Put before every name given to this manager, e.g. "MU.".</summary>
        public string Prefix { get; set; } = string.Empty;

        public void SetValue(string name, double value, string unit)
        {
            Set(name, value, unit);
        }

        public void SetValue(string name, string value)
        {
            Set(name, value, string.Empty);
        }

        /// <summary>Empties the value; the entry stays in the pool.</summary>
        public void ReSetValue(string name)
        {
            PoolEntry entry = _dataManager.PoolEntries[Prefix + name];
            entry.Value = null;
        }

        /// <summary>Takes the entry out of the pool.</summary>
        public void Remove(string name)
        {
            string fullName = Prefix + name;
            PoolEntry entry = _dataManager.PoolEntries[fullName];
            entry.RemoveDataSource(entry.DataSource);
            lock (_names)
                _names.Remove(fullName);
        }

        /// <summary>Takes every entry this manager set out of the pool.</summary>
        public void ClearAll()
        {
            string[] names;
            lock (_names)
            {
                names = _names.ToArray();
                _names.Clear();
            }
            foreach (string fullName in names)
            {
                PoolEntry entry = _dataManager.PoolEntries[fullName];
                entry.RemoveDataSource(entry.DataSource);
            }
        }

        private void Set(string name, object value, string unit)
        {
            string fullName = Prefix + name;
            PoolEntry entry = _dataManager.PoolEntries[fullName];
            entry.EntryType = PoolEntryType.Value;
            entry.Unit = unit;
            entry.Value = value;
            lock (_names)
                if (!_names.Contains(fullName))
                    _names.Add(fullName);
        }

        public void Dispose()
        {
            ClearAll();
        }
    }
}
