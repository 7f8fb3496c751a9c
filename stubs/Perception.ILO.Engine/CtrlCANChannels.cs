// Stand-in for the engine's CAN channel list of a recorder (COM type library Perception.ILO.Engine): indexed from 1.
using System.Collections;
using System.Collections.Generic;

namespace Perception.ILO.Engine
{
    public class CtrlCANChannels : IEnumerable
    {
        private readonly List<CtrlCANChannel> _channels = new List<CtrlCANChannel>();
        private readonly CtrlRecorder _recorder;

        public CtrlCANChannels(CtrlRecorder recorder)
        {
            _recorder = recorder;
        }

        public int Count { get { return _channels.Count; } }

        public CtrlCANChannel this[int index] { get { return index >= 1 && index <= _channels.Count ? _channels[index - 1] : null; } }

        public CtrlCANChannel Add(string name)
        {
            var channel = new CtrlCANChannel(_recorder, name);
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
