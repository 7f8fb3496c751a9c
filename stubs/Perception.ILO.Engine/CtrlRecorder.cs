// Stand-in for the engine's recorder (COM type library Perception.ILO.Engine): a recorder (acquisition card, module)
// of a mainframe, a group of channels, with its channels, part number, type and options as a test or start setting
// gives the mainframe.
using System.Collections.Generic;

namespace Perception.ILO.Engine
{
    public class CtrlRecorder : Interfaces.ICtrlChannelGroup
    {
        private static readonly CapabilitiesUpdaters<CtrlRecorderCapabilities> s_updaters = new CapabilitiesUpdaters<CtrlRecorderCapabilities>();
        private readonly Dictionary<CtrlRecorderDigitalIOSettingItem, CtrlRecorderDigitalIOMode> _digitalIO = new Dictionary<CtrlRecorderDigitalIOSettingItem, CtrlRecorderDigitalIOMode>();

        public CtrlRecorder(CtrlMainFrame mainFrame, string name)
        {
            MainFrame = mainFrame;
            Name = name;
            PhysicalName = name;
            Channels = new CtrlChannels(this);
            TimerCounterChannels = new CtrlTimerCounterChannels(this);
            EventChannels = new CtrlEventChannels(this);
            CANChannels = new CtrlCANChannels(this);
        }

        public string Name { get; set; }

        /// <summary>The recorder's position in its mainframe, from 1; 0 for a recorder of no mainframe list.</summary>
        public int Index { get; internal set; }

        int Interfaces.ICtrlChannelGroup.RecorderIndex { get { return Index; } }

        string Interfaces.ICtrlChannelGroup.RecorderName { get { return Name; } }
        public string PhysicalName { get; private set; }
        public CtrlMainFrame MainFrame { get; private set; }
        public CtrlChannels Channels { get; private set; }

        /// <summary>The timer/counter channels of the recorder, as a test or start setting gives them.</summary>
        public CtrlTimerCounterChannels TimerCounterChannels { get; private set; }

        /// <summary>The event (digital input) channels of the recorder.</summary>
        public CtrlEventChannels EventChannels { get; private set; }

        /// <summary>The channels of the recorder's CAN bus input.</summary>
        public CtrlCANChannels CANChannels { get; private set; }

        /// <summary>The number of analog channels the recorder has.</summary>
        public int LoadedChannelCount { get { return Channels.Count; } }

        private CtrlGroup _group;

        /// <summary>The group the recorder is in, or null; setting it moves the recorder to the other group.</summary>
        public CtrlGroup Group
        {
            get { return _group; }
            set
            {
                if (_group == value)
                    return;
                if (_group != null)
                    _group.Recorders.Remove(this);
                if (value != null)
                    value.Recorders.Add(this);
            }
        }

        internal void SetGroupField(CtrlGroup group)
        {
            _group = group;
        }

        public bool Enabled { get; set; } = true;

        /// <summary>The recorder's type name (e.g. a module type of an auto-detected device).</summary>
        public string RecorderType { get; set; } = string.Empty;

        public CtrlRecorderPartNumberType RecorderPartNumberEnum { get; set; }

        /// <summary>The part number as text: the part number's name.</summary>
        public string RecorderPartNumber { get { return RecorderPartNumberEnum.ToString(); } }

        /// <summary>The options the recorder has (a test or start setting gives them).</summary>
        public List<CtrlRecorderOption> Options { get; } = new List<CtrlRecorderOption>();

        public void SetDigitalIOSettings(CtrlRecorderDigitalIOSettingItem item, CtrlRecorderDigitalIOMode mode, CtrlRecorderDigitalIOMode defaultMode, bool save)
        {
            _digitalIO[item] = mode;
        }

        /// <summary>The mode of the digital output last set; OutputLow when never set.</summary>
        public CtrlRecorderDigitalIOMode GetDigitalIOMode(CtrlRecorderDigitalIOSettingItem item)
        {
            CtrlRecorderDigitalIOMode mode;
            return _digitalIO.TryGetValue(item, out mode) ? mode : CtrlRecorderDigitalIOMode.OutputLow;
        }

        public static void RegisterCapabilitiesUpdater(ICapabilitiesUpdater<CtrlRecorderCapabilities> updater)
        {
            s_updaters.Register(updater);
        }

        public static void UnregisterCapabilitiesUpdater(ICapabilitiesUpdater<CtrlRecorderCapabilities> updater)
        {
            s_updaters.Unregister(updater);
        }

        public void GetCapabilities(CtrlRecorderCapabilities item, out Capabilities capabilities)
        {
            capabilities = s_updaters.Get(null, item, this);
        }
    }
}
