using System.Collections.Generic;
using DataSrcManager;

namespace Perception.UserKeys
{
    /// <summary>
    /// Puts named values in the engine's data pool, so formulas, tables and displays can show them: each name
    /// (after the prefix) is a pool entry holding a PoolValue.
    /// </summary>
    public class PoolValuesManager
    {
        private readonly Dictionary<string, PoolValue> _values = new Dictionary<string, PoolValue>();

        public string Prefix { get; set; } = string.Empty;

        public void SetValue(string name, double value, string unit)
        {
            Set(name, value, unit);
        }

        public void SetValue(string name, double value)
        {
            Set(name, value, string.Empty);
        }

        public void SetValue(string name, string value)
        {
            Set(name, value, string.Empty);
        }

        /// <summary>The value becomes NaN; the entry and its unit stay.</summary>
        public void ReSetValue(string name)
        {
            PoolValue value = GetPoolValue(name);
            Set(name, double.NaN, value == null ? string.Empty : value.YUnit);
        }

        public void Remove(string name)
        {
            string fullName = Prefix + name;
            PoolValue value;
            if (!_values.TryGetValue(fullName, out value))
                return;
            _values.Remove(fullName);
            PoolEntry entry = new DataManagerClass().PoolEntries[fullName];
            if (entry != null)
                entry.RemoveDataSource(value);
        }

        /// <summary>Removes the pool values of every key of the container.</summary>
        public void Remove(BaseKeyContainer container)
        {
            if (container == null)
                return;
            foreach (string name in container.GetDatasourcePoolNames())
                Remove(name);
        }

        /// <summary>The value a key last set under the name; null when none.</summary>
        public PoolValue GetPoolValue(string name)
        {
            PoolValue value;
            return _values.TryGetValue(Prefix + name, out value) ? value : null;
        }

        private void Set(string name, object value, string unit)
        {
            if (string.IsNullOrEmpty(name))
                return;
            string fullName = Prefix + name;
            PoolValue poolValue;
            if (!_values.TryGetValue(fullName, out poolValue))
            {
                poolValue = new PoolValue(fullName);
                _values[fullName] = poolValue;
            }
            poolValue.Value = value;
            poolValue.YUnit = unit;
            PoolEntry entry = new DataManagerClass().PoolEntries[fullName];
            if (entry != null && !ReferenceEquals(entry.DataSource, poolValue))
            {
                entry.DataSource = poolValue;
                entry.EntryType = PoolEntryType.DataSource;
            }
        }
    }
}
