// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): the source table of a
// mainframe's real-time formula database. It holds the channels of the mainframe's recorders (named
// "<recorder>.<channel>", renamed with the channel), the channels and formula results named to it, and hands
// out node ids. A name not (yet) defined gives an entry without a source, which gets one once it is defined.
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
        private readonly Dictionary<object, Entry> _channelEntries = new Dictionary<object, Entry>();
        private readonly CtrlRecorders _recorders;
        private int _nextId;

        /// <param name="recorders">The recorders of the mainframe, whose channels the table holds.</param>
        public RTFSources(CtrlRecorders recorders = null)
        {
            _recorders = recorders;
        }

        public IRTFSourceEntryManaged this[string name]
        {
            get
            {
                if (name == null)
                    return null;
                Entry entry = Find(name);
                if (entry != null)
                    return entry;
                lock (_entries)
                {
                    if (!_entries.TryGetValue(name, out entry))
                        _entries[name] = entry = new Entry(name, null);
                    return entry;
                }
            }
        }

        public int GenerateID()
        {
            return Interlocked.Increment(ref _nextId);
        }

        public bool EntryExists(string name)
        {
            return name != null && Find(name) != null;
        }

        /// <summary>Names of the given kinds matching a pattern in which '*' stands for any text.</summary>
        public void GetNames(string pattern, RTFSourceType type, out List<string> names)
        {
            var regex = new Regex("^" + Regex.Escape(pattern ?? "*").Replace("\\*", ".*") + "$", RegexOptions.IgnoreCase);
            names = Defined().Where(e => (e.Source.Type & type) != 0 && regex.IsMatch(e.Name)).Select(e => e.Name).OrderBy(n => n).ToList();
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

        /// <summary>The name is no longer defined: its entry loses its source.</summary>
        public void Remove(string name)
        {
            Entry entry;
            lock (_entries)
                _entries.TryGetValue(name, out entry);
            entry?.SetSource(null);
        }

        /// <summary>The defined entry of that name: a recorder channel, else one named to the table.</summary>
        private Entry Find(string name)
        {
            return Defined().FirstOrDefault(e => string.Equals(e.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Every entry with a source: the recorders' channels first.</summary>
        private List<Entry> Defined()
        {
            List<Entry> defined = RecorderChannels();
            lock (_entries)
                defined.AddRange(_entries.Values.Where(e => e.Source != null));
            return defined;
        }

        /// <summary>
        /// The entries of the recorders' channels as they are now: analog channels, then timer/counter
        /// channels, then the event channels (one bit each), numbered from 1 in each recorder.
        /// </summary>
        private List<Entry> RecorderChannels()
        {
            var channels = new List<Tuple<object, Source>>();
            foreach (CtrlRecorder recorder in _recorders ?? (System.Collections.IEnumerable)new CtrlRecorder[0])
            {
                int index = 0;
                foreach (CtrlChannel channel in recorder.Channels)
                    channels.Add(Channel(channel, recorder, channel.Name, ++index, 0));
                foreach (CtrlTimerCounterChannel channel in recorder.TimerCounterChannels)
                    channels.Add(Channel(channel, recorder, channel.Name, ++index, 0));
                foreach (CtrlEventChannel eventChannel in recorder.EventChannels)
                {
                    index++;
                    foreach (CtrlEventBit bit in eventChannel.EventBits)
                        channels.Add(Channel(bit, recorder, bit.Name, index, bit.Index));
                }
            }

            var entries = new List<Entry>();
            var renamed = new List<Tuple<Entry, Source>>();
            lock (_channelEntries)
            {
                foreach (var channel in channels)
                {
                    Entry entry;
                    if (!_channelEntries.TryGetValue(channel.Item1, out entry))
                        _channelEntries[channel.Item1] = entry = new Entry(channel.Item2.Name, channel.Item2);
                    else if (entry.Name != channel.Item2.Name)
                        renamed.Add(Tuple.Create(entry, channel.Item2));
                    entries.Add(entry);
                }
            }
            foreach (var rename in renamed)
                rename.Item1.Rename(rename.Item2);
            return entries;
        }

        private static Tuple<object, Source> Channel(object channel, CtrlRecorder recorder, string name, int index, int bit)
        {
            return Tuple.Create(channel, new Source(recorder.Name + "." + name, RTFSourceType.RECORDER, recorder.Index, (bit << 16) | index));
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

            /// <summary>Points the entry at another source; the same source again changes nothing.</summary>
            public void SetSource(Source source)
            {
                if (Equals(Source, source))
                    return;
                Source = source;
                SourceChanged?.Invoke(this);
            }

            /// <summary>The channel was renamed: the entry takes its new name.</summary>
            public void Rename(Source source)
            {
                Name = source.Name;
                Source = source;
                EntryRenamed?.Invoke(this, Name);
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

            public override bool Equals(object obj)
            {
                var other = obj as Source;
                return other != null && other.Type == Type && other.RecorderIndex == RecorderIndex && other.ChannelIndex == ChannelIndex;
            }

            public override int GetHashCode()
            {
                return ((int)Type * 31 + RecorderIndex) * 31 + ChannelIndex;
            }
        }
    }
}
