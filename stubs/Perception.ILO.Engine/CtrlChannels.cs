// Stand-in for the engine's channel list of a recorder (COM type library Perception.ILO.Engine): indexed from 1, as
// COM collections are.
using System.Collections;
using System.Collections.Generic;

namespace Perception.ILO.Engine
{
    public class CtrlChannels : IEnumerable<CtrlChannel>
    {
        private readonly List<CtrlChannel> _channels = new List<CtrlChannel>();
        private readonly CtrlRecorder _recorder;

        public CtrlChannels(CtrlRecorder recorder)
        {
            _recorder = recorder;
        }

        public int Count { get { return _channels.Count; } }

        public CtrlChannel this[int index] { get { return _channels[index - 1]; } }

        public CtrlChannel Add(string name)
        {
            var channel = new CtrlChannel(_recorder, name);
            _channels.Add(channel);
            return channel;
        }

        public IEnumerator<CtrlChannel> GetEnumerator()
        {
            return _channels.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
