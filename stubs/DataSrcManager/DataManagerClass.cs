// Stand-in for the engine's COM type library DataSrcManager: DataManagerClass, the creatable data
// manager. Every instance works on the one pool of the process, as the engine's data manager does.
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using RecordingInterface;

namespace DataSrcManager
{
    public class DataManagerClass : DataManager, IDataManager, PoolEntries
    {
        private static readonly Dictionary<string, Entry> s_pool = new Dictionary<string, Entry>(StringComparer.OrdinalIgnoreCase);

        public PoolEntries PoolEntries { get { return this; } }

        PoolEntry PoolEntries.this[string name]
        {
            get
            {
                if (string.IsNullOrEmpty(name))
                    return null;
                lock (s_pool)
                {
                    Entry entry;
                    if (!s_pool.TryGetValue(name, out entry))
                    {
                        entry = new Entry(name);
                        s_pool[name] = entry;
                    }
                    return entry;
                }
            }
        }

        public bool EntryExists(string name)
        {
            lock (s_pool)
                return !string.IsNullOrEmpty(name) && s_pool.ContainsKey(name);
        }

        public void GetNames(string pattern, PoolEntryType entryType, out Array names)
        {
            var regex = new System.Text.RegularExpressions.Regex("^" + System.Text.RegularExpressions.Regex.Escape(pattern ?? string.Empty).Replace(@"\*", ".*").Replace(@"\?", ".") + "$",
                System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            var found = new List<string>();
            lock (s_pool)
                foreach (Entry entry in s_pool.Values)
                    if ((entry.EntryType & entryType) != 0 && regex.IsMatch(entry.Name))
                        found.Add(entry.Name);
            found.Sort(StringComparer.OrdinalIgnoreCase);
            names = found.ToArray();
        }

        private static PoolEntriesChangedEventHandler s_entriesAdded;
        private static PoolEntriesChangedEventHandler s_entriesRemoved;

        public event PoolEntriesChangedEventHandler EntriesAdded
        {
            add { lock (s_pool) s_entriesAdded += value; }
            remove { lock (s_pool) s_entriesAdded -= value; }
        }

        public event PoolEntriesChangedEventHandler EntriesRemoved
        {
            add { lock (s_pool) s_entriesRemoved += value; }
            remove { lock (s_pool) s_entriesRemoved -= value; }
        }

        public void Add(string name, PoolEntryType entryType)
        {
            if (string.IsNullOrEmpty(name))
                return;
            PoolEntriesChangedEventHandler handler;
            lock (s_pool)
            {
                Entry entry;
                if (!s_pool.TryGetValue(name, out entry))
                {
                    entry = new Entry(name);
                    s_pool[name] = entry;
                }
                entry.EntryType = entryType;
                handler = s_entriesAdded;
            }
            handler?.Invoke(new string[] { name });
        }

        public void Remove(string name)
        {
            PoolEntriesChangedEventHandler handler;
            lock (s_pool)
            {
                if (string.IsNullOrEmpty(name) || !s_pool.Remove(name))
                    return;
                handler = s_entriesRemoved;
            }
            handler?.Invoke(new string[] { name });
        }

        IPoolEntry IPoolEntries.this[string name] { get { return ((PoolEntries)this)[name]; } }

        /// <summary>
        /// Pool names are dotted paths of letters, digits, blanks, '_' and '-'; any other character
        /// becomes '_', and blanks around each part are dropped.
        /// </summary>
        public void MakeValidName(ref string name, DataManagerValidateName validate)
        {
            if (name == null)
                return;
            string[] parts = name.Split('.');
            for (int i = 0; i < parts.Length; i++)
            {
                var part = new StringBuilder();
                foreach (char ch in parts[i].Trim())
                    part.Append(char.IsLetterOrDigit(ch) || ch == ' ' || ch == '_' || ch == '-' ? ch : '_');
                parts[i] = part.ToString();
            }
            name = string.Join(".", parts);
        }

        private class Entry : PoolEntry
        {
            public Entry(string name)
            {
                Name = name;
            }

            private IDataSrc _dataSource;

            public string Name { get; private set; }
            public PoolEntryType EntryType { get; set; }

            public event PoolEntryEventHandler DataChanged;
            public event PoolEntryEventHandler DataSourceChanged;

            public IDataSrc DataSource
            {
                get { return _dataSource; }
                set
                {
                    if (ReferenceEquals(_dataSource, value))
                        return;
                    var oldSource = _dataSource as PoolValueSource;
                    if (oldSource != null)
                        oldSource.ValueChanged -= OnDataChanged;
                    _dataSource = value;
                    var newSource = value as PoolValueSource;
                    if (newSource != null)
                        newSource.ValueChanged += OnDataChanged;
                    DataSourceChanged?.Invoke();
                }
            }

            private void OnDataChanged(object sender, EventArgs e)
            {
                DataChanged?.Invoke();
            }
            public object Value { get; set; }
            public string Unit { get; set; }

            public void RemoveDataSource(object dataSource)
            {
                if (!ReferenceEquals(DataSource, dataSource))
                    return;
                DataSource = null;
                Value = null;
                EntryType = PoolEntryType.PoolEntryNone;
            }

            public void Rename(string newName, out PoolEntry renamedEntry)
            {
                lock (s_pool)
                {
                    s_pool.Remove(Name);
                    Name = newName;
                    s_pool[newName] = this;
                }
                renamedEntry = this;
            }
        }
    }
}
