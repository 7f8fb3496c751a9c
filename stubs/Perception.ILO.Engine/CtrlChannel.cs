// Stand-in for the engine's channel (COM type library Perception.ILO.Engine): an input channel of a recorder,
// reading the electrical value at its input. Its settings are what was last set (by the program or a test); each
// Set* call changes the settings its mask names and tells of them through the matching event. Its capabilities are
// what a test gives it (SetCapabilities), else writeable, as the registered capability hooks narrow them.
using System;
using System.Collections.Generic;
using PerceptionCommon;

namespace Perception.ILO.Engine
{
    public class CtrlChannel : SensorSettingsTarget, RecordingInterface.IDataSourceProvider
    {
        public delegate void SignalConditionerCommonSettingsChangedDelegate(object sender, CtrlChannelSettingItem mask, CtrlChannelSignalConditionerMode mode, bool storageEnabled, string name, uint primaryColor, uint secondaryColor, string userNote1, string userNote2, string userNote3, string userNote4, bool samplingEnabled);
        public delegate void ScInputRangeSettingsChangedDelegate(object sender, CtrlInputRangeSettingItem Mask, double UpperValue, double LowerValue, double ActualUpperValue, double ActualLowerValue, double Span, double Offset, double Gain, bool VariableGain, bool autoRangeEnabled, double autoRangeTime, bool signalInvert);
        public delegate void ScFilterSettingsChangedDelegate(object sender, CtrlFilterSettingItem Mask, CtrlChannelFilterType Type, CtrlChannelFilterMode Mode, double TrackingRatio, double Frequency, double ActualFrequency, double TrackingRatioLow, double FrequencyLow, double ActualFrequencyLow);
        public delegate void SensorSettingsChangedDelegate(object sender, CtrlChannelSensorSettingItem Mask, string Name, CtrlChannelSensorType SensorType, CtrlChannelSensorDataSource SensorDataSource, bool AutoDetectTEDS, bool EnableTEDS, CtrlChannelLinearizationType LinearizationType, double[] LinearizationData, CtrlSensorStatus sensorStatus);
        public delegate void CapabilitiesChangedDelegate(object sender, CtrlChannelCapabilities Item, Capabilities args);
        public delegate void PowerControlSettingsChangedDelegate(object sender, CtrlChannelPowerControlSettingItem Mask, bool AmplifierPowerEnabled, bool AmplifierOutEnabled, CtrlChPowerStatus Status);

        private static readonly CapabilitiesUpdaters<CtrlChannelCapabilities> s_updaters = new CapabilitiesUpdaters<CtrlChannelCapabilities>();
        private static int s_nextId;
        private readonly Dictionary<CtrlChannelCapabilities, Capabilities> _capabilities = new Dictionary<CtrlChannelCapabilities, Capabilities>();
        private double _zeroOffset;

        public CtrlChannel(CtrlRecorder recorder, string name)
            : base(System.Threading.Interlocked.Increment(ref s_nextId))
        {
            Recorder = recorder;
            Name = name;
            PhysicalName = name;
        }

        public string Name { get; set; }
        public string PhysicalName { get; private set; }
        public CtrlRecorder Recorder { get; private set; }
        public string DataSourceName { get; set; }

        /// <summary>The value at the channel's input, in the base unit of its electrical unit; NaN when none.</summary>
        public double ElectricalValue { get; set; } = double.NaN;

        /// <summary>The value the channel gives: its input less the offset its last Zero took.</summary>
        public double GetElectricalValue()
        {
            return ElectricalValue - _zeroOffset;
        }

        public int Index { get; set; }
        public bool Enabled { get; set; }
        public string ChannelType { get; set; } = "Analog";
        public string CompanionChannelName { get; set; } = string.Empty;

        /// <summary>The channel's names in the data pool: its data source name.</summary>
        public Array DataSourceNames
        {
            get { return string.IsNullOrEmpty(DataSourceName) ? new string[0] : new[] { DataSourceName }; }
        }

        /// <summary>The name real-time formulas give the channel: its recorder and channel name.</summary>
        public string RealTimeFormulaSourceName
        {
            get { return Recorder == null ? Name : Recorder.Name + "." + Name; }
        }

        public string ScalingUnits { get; set; } = "V";
        public uint PrimaryColor { get; private set; }
        public CtrlChannelSignalConditionerMode SignalConditionerMode { get; private set; } = CtrlChannelSignalConditionerMode.CSCM_Normal;

        /// <summary>The amplifier kinds of the channel (a test sets them).</summary>
        public AmplifierType AmplifierType { get; set; } = AmplifierType.AmplifierType_V;
        public CtrlChPowerStatus AmplifierPowerStatus { get; set; }
        public CtrlLinkStatus LinkStatus { get; set; }
        public CtrlChannelTriggerMode TriggerMode { get; set; }

        public double UpperValue { get; private set; } = 10;
        public double LowerValue { get; private set; } = -10;
        public double Span
        {
            get { return UpperValue - LowerValue; }
            set
            {
                double middle = (UpperValue + LowerValue) / 2;
                UpperValue = middle + value / 2;
                LowerValue = middle - value / 2;
            }
        }
        public double RangeFrom { get { return LowerValue; } }
        public double RangeTo { get { return UpperValue; } }
        public double RangeADCFrom { get { return LowerValue; } }
        public double RangeADCTo { get { return UpperValue; } }
        public bool AutoRangeEnabled { get; set; }
        public bool SignalInvert { get; set; }

        public CtrlChannelFilterType FilterType { get; set; }
        public double FilterFrequency { get; set; }
        public double ActualFilterFrequency { get; set; }

        public string SensorName { get; private set; } = string.Empty;
        public CtrlChannelSensorDataSource SensorDataSource { get; private set; }

        /// <summary>The offset taken off the input by the last Zero; 0 after UndoZero.</summary>
        public double ZeroOffset { get { return _zeroOffset; } }

        public event SignalConditionerCommonSettingsChangedDelegate SignalConditionerCommonSettingsChanged;
        public event ScInputRangeSettingsChangedDelegate ScInputRangeSettingsChanged;
        public event ScFilterSettingsChangedDelegate ScFilterSettingsChanged;
        public event SensorSettingsChangedDelegate SensorSettingsChanged;
        public event CapabilitiesChangedDelegate CapabilitiesChanged;
        public event EventHandler CompanionChannelChanged;
        public event PowerControlSettingsChangedDelegate PowerControlSettingsChanged;

        public static void RegisterCapabilitiesUpdater(ICapabilitiesUpdater<CtrlChannelCapabilities> updater)
        {
            s_updaters.Register(updater);
        }

        public static void UnregisterCapabilitiesUpdater(ICapabilitiesUpdater<CtrlChannelCapabilities> updater)
        {
            s_updaters.Unregister(updater);
        }

        /// <summary>Gives the channel the capabilities of a setting (a test stands in for the hardware) and tells of it.</summary>
        public void SetCapabilities(CtrlChannelCapabilities item, Capabilities capabilities)
        {
            _capabilities[item] = capabilities;
            CapabilitiesChanged?.Invoke(this, item, capabilities);
        }

        public void GetCapabilities(CtrlChannelCapabilities item, out Capabilities capabilities)
        {
            capabilities = s_updaters.Get(_capabilities, item, this);
        }

        public AmplifierType GetSensorAmpType()
        {
            return AmplifierType;
        }

        public void GetLinkStatus(out CtrlLinkStatus linkStatus, out double bitRate, out double sampleRate)
        {
            linkStatus = LinkStatus;
            bitRate = 0;
            sampleRate = 0;
        }

        /// <summary>Back to the settings of a new channel: disabled, no sensor, no offset, range ±10.</summary>
        public void SetDefaultSettings()
        {
            Enabled = false;
            SetSignalConditionerInputRangeSettings(CtrlInputRangeSettingItem.IRSI_UpperValue, 10, -10, 10, -10, 20, 0, 1, false, false, 0, false);
            SetSensorSettings(CtrlChannelSensorSettingItem.Sensor_Setting_SensorName | CtrlChannelSensorSettingItem.Sensor_Setting_SensorDataSource, string.Empty,
                CtrlChannelSensorType.Unknown, CtrlChannelSensorDataSource.CtrlChannelSensorFromCal, false, false, CtrlChannelLinearizationType.NoLinearization, null, CtrlSensorStatus.CtrlSensorStatus_Unknown);
            _zeroOffset = 0;
        }

        /// <summary>Takes the present input value as the channel's zero.</summary>
        public void Zero()
        {
            if (!double.IsNaN(ElectricalValue))
                _zeroOffset = ElectricalValue;
        }

        public void UndoZero()
        {
            _zeroOffset = 0;
        }

        public void SetSignalConditionerCommonSettings(CtrlChannelSettingItem mask, CtrlChannelSignalConditionerMode mode, bool enabled, string name, uint primaryColor, uint secondaryColor, string userNote1, string userNote2, string userNote3, string userNote4)
        {
            if ((mask & (CtrlChannelSettingItem.CSI_Enabled)) != 0)
                Enabled = enabled;
            if ((mask & (CtrlChannelSettingItem.CSI_Name | CtrlChannelSettingItem.chselName | CtrlChannelSettingItem.ctrlChannelSettingName)) != 0)
                Name = name;
            if ((mask & CtrlChannelSettingItem.CSI_PrimaryColor) != 0)
                PrimaryColor = primaryColor;
            if ((mask & (CtrlChannelSettingItem.CSI_Mode | CtrlChannelSettingItem.chselSignalConditionerMode | CtrlChannelSettingItem.ctrlChannelSettingSignalConditionerMode)) != 0)
                SignalConditionerMode = mode;
            SignalConditionerCommonSettingsChanged?.Invoke(this, mask, SignalConditionerMode, Enabled, Name, PrimaryColor, secondaryColor, userNote1, userNote2, userNote3, userNote4, Enabled);
        }

        public void SetSignalConditionerInputRangeSettings(CtrlInputRangeSettingItem mask, double upperValue, double lowerValue, double actualUpperValue, double actualLowerValue, double span, double offset, double gain, bool variableGain, bool autoRangeEnabled, double autoRangeTime, bool signalInvert)
        {
            if ((mask & CtrlInputRangeSettingItem.IRSI_UpperValue) != 0)
            {
                UpperValue = upperValue;
                LowerValue = lowerValue;
            }
            if ((mask & CtrlInputRangeSettingItem.IRSI_Span) != 0 && !double.IsNaN(span))
            {
                double middle = (UpperValue + LowerValue) / 2;
                UpperValue = middle + span / 2;
                LowerValue = middle - span / 2;
            }
            if ((mask & CtrlInputRangeSettingItem.IRSI_AutoEnabled) != 0)
                AutoRangeEnabled = autoRangeEnabled;
            if ((mask & CtrlInputRangeSettingItem.IRSI_Invert) != 0)
                SignalInvert = signalInvert;
            ScInputRangeSettingsChanged?.Invoke(this, mask, UpperValue, LowerValue, UpperValue, LowerValue, Span, offset, gain, variableGain, AutoRangeEnabled, autoRangeTime, SignalInvert);
        }

        public void SetSignalConditionerFilterSettings(CtrlFilterSettingItem mask, CtrlChannelFilterType type, double frequency)
        {
            FilterType = type;
            if ((mask & CtrlFilterSettingItem.FSI_Frequency) != 0)
            {
                FilterFrequency = frequency;
                ActualFilterFrequency = frequency;
            }
            ScFilterSettingsChanged?.Invoke(this, mask, FilterType, default(CtrlChannelFilterMode), 0, FilterFrequency, ActualFilterFrequency, 0, 0, 0);
        }

        public void SetSensorSettings(CtrlChannelSensorSettingItem mask, string name, CtrlChannelSensorType sensorType, CtrlChannelSensorDataSource sensorDataSource, bool autoDetectTEDS, bool enableTEDS, CtrlChannelLinearizationType linearizationType, double[] linearizationData, CtrlSensorStatus sensorStatus)
        {
            if ((mask & (CtrlChannelSensorSettingItem.Sensor_Setting_SensorName | CtrlChannelSensorSettingItem.CSSI_Name | CtrlChannelSensorSettingItem.Name)) != 0)
                SensorName = name ?? string.Empty;
            if ((mask & (CtrlChannelSensorSettingItem.Sensor_Setting_SensorDataSource | CtrlChannelSensorSettingItem.CSSI_DataSource | CtrlChannelSensorSettingItem.SensorDataSource)) != 0)
                SensorDataSource = sensorDataSource;
            SensorSettingsChanged?.Invoke(this, mask, SensorName, sensorType, SensorDataSource, autoDetectTEDS, enableTEDS, linearizationType, linearizationData, sensorStatus);
        }

        /// <summary>Changes the companion channel (the other channel of a pair) and tells of it.</summary>
        public void SetCompanionChannelName(string name)
        {
            CompanionChannelName = name ?? string.Empty;
            CompanionChannelChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Changes the amplifier power state and tells of it.</summary>
        public void SetPowerControlSettings(CtrlChannelPowerControlSettingItem mask, bool amplifierPowerEnabled, bool amplifierOutEnabled, CtrlChPowerStatus status)
        {
            AmplifierPowerStatus = status;
            PowerControlSettingsChanged?.Invoke(this, mask, amplifierPowerEnabled, amplifierOutEnabled, status);
        }
    }
}
