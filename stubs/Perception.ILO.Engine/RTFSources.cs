// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): the source table of a
// mainframe's real-time formula database. It holds the channels and formula results named to it and hands
// out node ids.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Perception.Interfaces.RTFormulas;

namespace Perception.ILO.Engine
{
    public class RTFSources : IRTFSourcesManaged
    {
        private readonly Dictionary<string, Entry> _entries = new Dictionary<string, Entry>(StringComparer.OrdinalIgnoreCase);
        private int _nextId;

        public IRTFSourceEntryManaged this[string name]
        {
            get
            {
                Entry entry;
                lock (_entries)
                    return _entries.TryGetValue(name, out entry) ? entry : null;
            }
        }

        public int GenerateID()
        {
            return Interlocked.Increment(ref _nextId);
        }

        public bool EntryExists(string name)
        {
            lock (_entries)
                return name != null && _entries.ContainsKey(name);
        }

        /// <summary>Names of the given kinds matching a pattern in which '*' stands for any text.</summary>
        public void GetNames(string pattern, RTFSourceType type, out List<string> names)
        {
            var regex = new Regex("^" + Regex.Escape(pattern ?? "*").Replace("\\*", ".*") + "$", RegexOptions.IgnoreCase);
            lock (_entries)
                names = _entries.Values.Where(e => (e.Source.Type & type) != 0 && regex.IsMatch(e.Name)).Select(e => e.Name).OrderBy(n => n).ToList();
        }

        /// <summary>Names a recorder channel (1-based recorder, channel and bit; bit 0 for an analog channel).</summary>
        public void AddRecorderChannel(string name, int recorderIndex, int channelIndex, int bitIndex = 0)
        {
            Set(name, new Source(name, RTFSourceType.RECORDER, recorderIndex, (bitIndex << 16) | channelIndex));
        }

        /// <summary>Names the result of a formula, whose top node has the given id.</summary>
        public void AddFunction(string name, int nodeId)
        {
            Set(name, new Source(name, RTFSourceType.FUNCTION, 0, nodeId));
        }

        public void Remove(string name)
        {
            lock (_entries)
                _entries.Remove(name);
        }

        private void Set(string name, Source source)
        {
            Entry entry;
            lock (_entries)
            {
                if (!_entries.TryGetValue(name, out entry))
                {
                    _entries[name] = new Entry(name, source);
                    return;
                }
            }
            entry.SetSource(source);
        }

        private class Entry : IRTFSourceEntryManaged
        {
            public Entry(string name, Source source)
            {
                Name = name;
                Source = source;
            }

            public string Name { get; private set; }
            public IRTFSourceManaged Source { get; private set; }
            public event EntryRenamedDelegate EntryRenamed;
            public event SourceEntryChangedDelegate SourceChanged;

            public void SetSource(Source source)
            {
                Source = source;
                SourceChanged?.Invoke(this);
            }
        }

        private class Source : IRTFSourceManaged
        {
            public Source(string name, RTFSourceType type, int recorderIndex, int channelIndex)
            {
                Name = name;
                Type = type;
                RecorderIndex = recorderIndex;
                ChannelIndex = channelIndex;
            }

            public string Name { get; private set; }
            public RTFSourceType Type { get; private set; }
            public int RecorderIndex { get; private set; }
            public int ChannelIndex { get; private set; }
            public uint PrimaryColor { get { return 0; } }
            public event PrimaryColorChangedDelegate PrimaryColorChanged;
        }
    }
}
