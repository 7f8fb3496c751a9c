// Stand-in for the engine's timer/counter channel list of a recorder (COM type library Perception.ILO.Engine): indexed
// from 1, as COM collections are. It also holds the hooks the program registers to narrow the capabilities the
// timer/counter channels report.
using System.Collections;
using System.Collections.Generic;

namespace Perception.ILO.Engine
{
    public class CtrlTimerCounterChannels : IEnumerable
    {
        internal static readonly CapabilitiesUpdaters<CtrlTCCapabilities> Updaters = new CapabilitiesUpdaters<CtrlTCCapabilities>();
        private readonly List<CtrlTimerCounterChannel> _channels = new List<CtrlTimerCounterChannel>();
        private readonly CtrlRecorder _recorder;

        public CtrlTimerCounterChannels(CtrlRecorder recorder)
        {
            _recorder = recorder;
        }

        public int Count { get { return _channels.Count; } }

        public CtrlTimerCounterChannel this[int index] { get { return index >= 1 && index <= _channels.Count ? _channels[index - 1] : null; } }

        /// <summary>Makes a timer/counter channel of the recorder (a test or start setting gives the recorder its channels).</summary>
        public CtrlTimerCounterChannel Add(string name)
        {
            var channel = new CtrlTimerCounterChannel(_recorder, name);
            _channels.Add(channel);
            channel.Index = _channels.Count;
            return channel;
        }

        public IEnumerator GetEnumerator()
        {
            return _channels.GetEnumerator();
        }

        public static void RegisterCapabilitiesUpdater(ICapabilitiesUpdater<CtrlTCCapabilities> updater)
        {
            Updaters.Register(updater);
        }

        public static void UnregisterCapabilitiesUpdater(ICapabilitiesUpdater<CtrlTCCapabilities> updater)
        {
            Updaters.Unregister(updater);
        }
    }
}
