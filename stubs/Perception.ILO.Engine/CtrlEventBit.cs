// Stand-in for the engine's event bit (COM type library Perception.ILO.Engine): one digital (event) input bit of an
// event channel of a recorder, as a test or start setting gives the recorder. Its settings are what was last set;
// SetSignalConditionerCommonSettings changes those its mask names and tells of them.
using System.Collections.Generic;

namespace Perception.ILO.Engine
{
    public class CtrlEventBit : RecordingInterface.IDataSourceProvider
    {
        public delegate void SignalConditionerCommonSettingsChangedDelegate(object sender, CtrlEventBitBESettingItem mask, string name, bool storageEnabled, uint primaryColor, uint secondaryColor, int signalConditionerType, string userNote1, string userNote2, string userNote3, string userNote4, bool samplingEnabled);

        private static readonly CapabilitiesUpdaters<CtrlEventBitCapabilities> s_updaters = new CapabilitiesUpdaters<CtrlEventBitCapabilities>();

        public CtrlEventBit(CtrlEventChannel eventChannel, string name)
        {
            EventChannel = eventChannel;
            Name = name;
            PhysicalName = name;
        }

        public CtrlEventChannel EventChannel { get; private set; }
        public CtrlRecorder Recorder { get { return EventChannel?.Recorder; } }
        public string Name { get; set; }
        public string PhysicalName { get; private set; }
        public bool Enabled { get; set; }
        public bool Inverted { get; set; }
        public string ChannelType { get; set; } = "EventBit";
        public uint PrimaryColor { get; private set; }
        public CtrlEventBitTriggerMode EventBitTriggerMode { get; set; }

        /// <summary>The bit's position in its event channel, from 1.</summary>
        public int Index { get; internal set; }

        public string DataSourceName { get; set; }

        /// <summary>The item's names in the data pool: its data source name.</summary>
        public System.Array DataSourceNames
        {
            get { return string.IsNullOrEmpty(DataSourceName) ? new string[0] : new[] { DataSourceName }; }
        }

        public event SignalConditionerCommonSettingsChangedDelegate SignalConditionerCommonSettingsChanged;

        public static void RegisterCapabilitiesUpdater(ICapabilitiesUpdater<CtrlEventBitCapabilities> updater)
        {
            s_updaters.Register(updater);
        }

        public static void UnregisterCapabilitiesUpdater(ICapabilitiesUpdater<CtrlEventBitCapabilities> updater)
        {
            s_updaters.Unregister(updater);
        }

        public void GetCapabilities(CtrlEventBitCapabilities item, out Capabilities capabilities)
        {
            capabilities = s_updaters.Get(null, item, this);
        }

        /// <summary>Back to the settings of a new bit: not stored, not inverted.</summary>
        public void SetDefaultSettings()
        {
            Enabled = false;
            Inverted = false;
            EventBitTriggerMode = default(CtrlEventBitTriggerMode);
        }

        public void SetSignalConditionerCommonSettings(CtrlEventBitBESettingItem mask, string name, bool enabled, uint primaryColor, uint secondaryColor, string userNote1, string userNote2, string userNote3, string userNote4)
        {
            if ((mask & CtrlEventBitBESettingItem.beSettingName) != 0)
                Name = name;
            if ((mask & CtrlEventBitBESettingItem.beSettingEnableStorage) != 0)
                Enabled = enabled;
            if ((mask & CtrlEventBitBESettingItem.beSettingPrimaryColor) != 0)
                PrimaryColor = primaryColor;
            SignalConditionerCommonSettingsChanged?.Invoke(this, mask, Name, Enabled, PrimaryColor, secondaryColor, 0, userNote1, userNote2, userNote3, userNote4, Enabled);
        }
    }
}
