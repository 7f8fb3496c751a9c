// Stand-in for the engine's CAN channel (COM type library Perception.ILO.Engine): a channel of a recorder's CAN bus
// input. Its settings are what was last set; SetCommonSettings changes those its mask names and tells of them.
namespace Perception.ILO.Engine
{
    public class CtrlCANChannel : RecordingInterface.IDataSourceProvider
    {
        public delegate void CommonSettingsChangedDelegate(object sender, CtrlCANChannel_CommonSetting mask, bool storageEnabled, string name, uint primaryColor, uint secondaryColor, string note1, string note2, string note3, string note4, bool channelEnabled);

        public CtrlCANChannel(CtrlRecorder recorder, string name)
        {
            Recorder = recorder;
            Name = name;
            PhysicalName = name;
        }

        public CtrlRecorder Recorder { get; private set; }
        public string Name { get; set; }
        public string PhysicalName { get; private set; }
        public bool StorageEnabled { get; set; }
        public string DataSourceName { get; set; }
        public string ChannelType { get; set; } = "CAN";
        public int Index { get; internal set; }
        public uint PrimaryColor { get; set; }
        public string ScalingUnits { get; set; } = string.Empty;
        public double RangeFrom { get; set; } = -10;
        public double RangeTo { get; set; } = 10;

        /// <summary>The item's names in the data pool: its data source name.</summary>
        public System.Array DataSourceNames
        {
            get { return string.IsNullOrEmpty(DataSourceName) ? new string[0] : new[] { DataSourceName }; }
        }

        public event CommonSettingsChangedDelegate CommonSettingsChanged;

        /// <summary>Back to the settings of a new channel: not stored.</summary>
        public void SetDefaultSettings()
        {
            SetCommonSettings(CtrlCANChannel_CommonSetting.cde_cm_StorageEnabled, false, Name);
        }

        public void SetCommonSettings(CtrlCANChannel_CommonSetting mask, bool storageEnabled, string name)
        {
            if ((mask & CtrlCANChannel_CommonSetting.cde_cm_StorageEnabled) != 0)
                StorageEnabled = storageEnabled;
            if ((mask & CtrlCANChannel_CommonSetting.cde_cm_Name) != 0)
                Name = name;
            CommonSettingsChanged?.Invoke(this, mask, StorageEnabled, Name, PrimaryColor, 0, string.Empty, string.Empty, string.Empty, string.Empty, StorageEnabled);
        }
    }
}
