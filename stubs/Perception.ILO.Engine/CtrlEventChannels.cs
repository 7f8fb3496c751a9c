// Stand-in for the engine's event channel list of a recorder (COM type library Perception.ILO.Engine): indexed from 1.
using System.Collections;
using System.Collections.Generic;

namespace Perception.ILO.Engine
{
    public class CtrlEventChannels : IEnumerable
    {
        private readonly List<CtrlEventChannel> _channels = new List<CtrlEventChannel>();
        private readonly CtrlRecorder _recorder;

        public CtrlEventChannels(CtrlRecorder recorder)
        {
            _recorder = recorder;
        }

        public int Count { get { return _channels.Count; } }

        /// <summary>The event channel at the index (from 1); null out of range.</summary>
        public CtrlEventChannel this[int index] { get { return index >= 1 && index <= _channels.Count ? _channels[index - 1] : null; } }

        public CtrlEventChannel Add(string name)
        {
            var channel = new CtrlEventChannel(_recorder, name);
            _channels.Add(channel);
            channel.Index = _channels.Count;
            return channel;
        }

        public IEnumerator GetEnumerator()
        {
            return _channels.GetEnumerator();
        }
    }
}
