using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Perception.Controls.ValueLogger
{
    /// <summary>The log file of values: entries made by hand or automatically, with their time.</summary>
    public class ValueLogger
    {
        private static readonly ValueLogger s_instance = new ValueLogger();
        private readonly List<KeyValuePair<DateTime, LogEntryType>> _entries = new List<KeyValuePair<DateTime, LogEntryType>>();

        public static ValueLogger Instance { get { return s_instance; } }

        public bool AllowManualEntries { get; set; }

        /// <summary>Whether a new entry replaces the last one.</summary>
        public bool OverWriteEntry { get; set; }

        public IList<KeyValuePair<DateTime, LogEntryType>> Entries
        {
            get { lock (_entries) return _entries.ToArray(); }
        }

        public void Log(LogEntryType type, bool overwrite, IWin32Window owner)
        {
            if (type == LogEntryType.ManualEntry && !AllowManualEntries)
                return;
            lock (_entries)
            {
                if (overwrite && _entries.Count > 0)
                    _entries.RemoveAt(_entries.Count - 1);
                _entries.Add(new KeyValuePair<DateTime, LogEntryType>(DateTime.Now, type));
            }
        }

        public void ClearLog()
        {
            lock (_entries)
                _entries.Clear();
        }

        /// <summary>Excel is not reachable here: the log stays where it is.</summary>
        public bool ShowInExcel()
        {
            return false;
        }
    }
}
