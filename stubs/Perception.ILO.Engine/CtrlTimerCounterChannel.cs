// Stands in for the engine type library's CtrlTimerCounterChannel: a timer/counter channel of a recorder, reading the
// electrical value at its input. Its settings are what was last set (by the program or a test); each Set* call
// changes the settings its mask names and tells of them through the matching event. Its capabilities are what a test
// gives it (SetCapabilities), else writeable, as the registered capability hooks narrow them.
using System;
using System.Collections.Generic;
using PerceptionCommon;

namespace Perception.ILO.Engine
{
    public class CtrlTimerCounterChannel : SensorSettingsTarget, RecordingInterface.IDataSourceProvider
    {
        public delegate void CommonSettingsChangedDelegate(object sender, CtrlTC_CommonSettings mask, bool storageEnabled, string name, uint primaryColor, uint secondaryColor, string note1, string note2, string note3, string note4, bool channelEnabled);
        public delegate void SensorSettingsChangedDelegate(object sender, CtrlChannelSensorSettingItem Mask, string Name, CtrlChannelSensorType SensorType, CtrlChannelSensorDataSource SensorDataSource, bool AutoDetectTEDS, bool EnableTEDS, CtrlChannelLinearizationType LinearizationType, double[] LinearizationData, CtrlSensorStatus sensorStatus);
        public delegate void InputRangeSettingsChangedDelegate(object sender, CtrlTC_InputRangeSettings Mask, double UpperValue, double LowerValue, double ActualUpperValue, double ActualLowerValue, double Span, double Offset);
        public delegate void TimerCounterSettingsChangedDelegate(object sender, CtrlTC_TimerCounterSettings Mask, CtrlTimerCounterMode Mode, CtrlResetMode ResetMode, double PulsesPerRotation, double MeasuringTime, int FrequencyPrescaling, double AngleAtReferencePoint, CtrlTimerCounterDeBouncerFilterTime debounce_time, bool signalInvert);
        public delegate void TimerCounterPinsSettingsChangedDelegate(object sender, CtrlTC_TimerCounterPinsSettings Mask, bool ClockPinInverted, double ClockPinThreshHoltVoltage, double ClockPinHysteresis, CtrlPullUpResistor ClockPinPullUp, bool DirectionPinInverted, double DirectionPinThreshHoltVoltage, double DirectionPinHysteresis, CtrlPullUpResistor DirectionPinPullUp, bool ResetPinInverted, double ResetPinThreshHoltVoltage, double ResetPinHysteresis, CtrlPullUpResistor ResetPinPullUp);
        public delegate void CapabilitiesChangedDelegate(object sender, CtrlTCCapabilities Item, Capabilities args);

        private static int s_nextId = 100000;
        private readonly Dictionary<CtrlTCCapabilities, Capabilities> _capabilities = new Dictionary<CtrlTCCapabilities, Capabilities>();
        private double _zeroOffset;

        public CtrlTimerCounterChannel(CtrlRecorder recorder, string name)
            : base(System.Threading.Interlocked.Increment(ref s_nextId))
        {
            Recorder = recorder;
            Name = name;
            PhysicalName = name;
        }

        public CtrlRecorder Recorder { get; private set; }
        public string Name { get; private set; }
        public string PhysicalName { get; private set; }
        public bool Enabled { get; set; }
        public int Index { get; set; }
        public string Type { get; set; } = "TimerCounter";
        public string DataSourceName { get; set; }

        public Array DataSourceNames
        {
            get { return string.IsNullOrEmpty(DataSourceName) ? new string[0] : new[] { DataSourceName }; }
        }

        /// <summary>The name real-time formulas give the channel: its recorder and channel name.</summary>
        public string RealTimeFormulaSourceName
        {
            get { return Recorder == null ? Name : Recorder.Name + "." + Name; }
        }

        /// <summary>The value at the channel's input; NaN when none.</summary>
        public double ElectricalValue { get; set; } = double.NaN;

        /// <summary>The value the channel gives: its input less the offset its last Zero took.</summary>
        public double GetElectricalValue()
        {
            return ElectricalValue - _zeroOffset;
        }

        public uint PrimaryColor { get; private set; }
        public string TUM_Units { get; set; } = "RPM";

        public CtrlTimerCounterMode TimerCounterMode { get; private set; }
        public CtrlResetMode ResetMode { get; private set; }
        public double PulsesPerRotation { get; private set; } = 1;
        public double MeasuringTime { get; set; }
        public int FrequencyPrescaling { get; private set; } = 1;
        public double AngleAtReference { get; set; }
        public CtrlTimerCounterDeBouncerFilterTime DebounceFilterTime { get; set; }
        public bool SignalInvert { get; set; }

        public double UpperValue { get; private set; } = 1000;
        public double LowerValue { get; private set; }
        public double Span { get { return UpperValue - LowerValue; } }

        public bool ClockPinInverted { get; private set; }
        public bool DirectionPinInverted { get; set; }
        public bool ResetPinInverted { get; set; }

        public CtrlChannelSignalCoupling SignalCoupling { get; set; }
        public CtrlChannelTriggerMode TriggerMode { get; set; }

        public string SensorName { get; private set; } = string.Empty;
        public CtrlChannelSensorDataSource SensorDataSource { get; private set; }

        /// <summary>The offset taken off the input by the last Zero; 0 after UndoZero.</summary>
        public double ZeroOffset { get { return _zeroOffset; } }

        public event CommonSettingsChangedDelegate CommonSettingsChanged;
        public event SensorSettingsChangedDelegate SensorSettingsChanged;
        public event InputRangeSettingsChangedDelegate InputRangeSettingsChanged;
        public event TimerCounterSettingsChangedDelegate TimerCounterSettingsChanged;
        public event TimerCounterPinsSettingsChangedDelegate TimerCounterPinsSettingsChanged;
        public event CapabilitiesChangedDelegate CapabilitiesChanged;

        /// <summary>Gives the channel the capabilities of a setting (a test stands in for the hardware) and tells of it.</summary>
        public void SetCapabilities(CtrlTCCapabilities item, Capabilities capabilities)
        {
            _capabilities[item] = capabilities;
            CapabilitiesChanged?.Invoke(this, item, capabilities);
        }

        public void GetCapabilities(CtrlTCCapabilities item, out Capabilities capabilities)
        {
            capabilities = CtrlTimerCounterChannels.Updaters.Get(_capabilities, item, this);
        }

        /// <summary>Back to the settings of a new channel: disabled, no sensor, no offset.</summary>
        public void SetDefaultSettings()
        {
            Enabled = false;
            SetSensorSettings(CtrlChannelSensorSettingItem.Sensor_Setting_SensorName | CtrlChannelSensorSettingItem.Sensor_Setting_SensorDataSource, string.Empty,
                CtrlChannelSensorType.Unknown, CtrlChannelSensorDataSource.CtrlChannelSensorFromCal, false, false, CtrlChannelLinearizationType.NoLinearization, null, CtrlSensorStatus.CtrlSensorStatus_Unknown);
            _zeroOffset = 0;
        }

        public void Zero()
        {
            if (!double.IsNaN(ElectricalValue))
                _zeroOffset = ElectricalValue;
        }

        public void UndoZero()
        {
            _zeroOffset = 0;
        }

        public void SetCommonSettings(CtrlTC_CommonSettings mask, bool enabled, string name, uint primaryColor, uint secondaryColor, string note1, string note2, string note3, string note4)
        {
            if ((mask & (CtrlTC_CommonSettings.TC_CommonSetting_Enabled | CtrlTC_CommonSettings.Enabled)) != 0)
                Enabled = enabled;
            if ((mask & (CtrlTC_CommonSettings.TC_CommonSetting_ChannelName | CtrlTC_CommonSettings.Name)) != 0)
                Name = name;
            if ((mask & (CtrlTC_CommonSettings.TC_CommonSetting_PrimaryColor | CtrlTC_CommonSettings.PrimaryColor)) != 0)
                PrimaryColor = primaryColor;
            CommonSettingsChanged?.Invoke(this, mask, Enabled, Name, PrimaryColor, secondaryColor, note1, note2, note3, note4, Enabled);
        }

        public void SetInputRangeSettings(CtrlTC_InputRangeSettings mask, double upperValue, double lowerValue, double actualUpperValue, double actualLowerValue, double span, double offset)
        {
            if ((mask & (CtrlTC_InputRangeSettings.TC_InputRange_UpperLower | CtrlTC_InputRangeSettings.UpperValue)) != 0)
            {
                UpperValue = upperValue;
                LowerValue = lowerValue;
            }
            InputRangeSettingsChanged?.Invoke(this, mask, UpperValue, LowerValue, UpperValue, LowerValue, Span, offset);
        }

        public void SetTimerCounterSettings(CtrlTC_TimerCounterSettings mask, CtrlTimerCounterMode mode, CtrlResetMode resetMode, double pulsesPerRotation, double measuringTime, int frequencyPrescaling, double angleAtReference, CtrlTimerCounterDeBouncerFilterTime debounceFilterTime, bool signalInvert)
        {
            if ((mask & CtrlTC_TimerCounterSettings.TC_TimerCounter_Mode) != 0)
            {
                TimerCounterMode = mode;
                ResetMode = resetMode;
            }
            if ((mask & CtrlTC_TimerCounterSettings.TC_TimerCounter_AngleAtReference) != 0)
                AngleAtReference = angleAtReference;
            if ((mask & CtrlTC_TimerCounterSettings.MeasuringTime) != 0)
                MeasuringTime = measuringTime;
            if ((mask & (CtrlTC_TimerCounterSettings.TC_TimerCounter_DebounceFilterTime | CtrlTC_TimerCounterSettings.DeBouncerFilterTime)) != 0)
                DebounceFilterTime = debounceFilterTime;
            if ((mask & CtrlTC_TimerCounterSettings.SignalInvert) != 0)
                SignalInvert = signalInvert;
            TimerCounterSettingsChanged?.Invoke(this, mask, TimerCounterMode, ResetMode, PulsesPerRotation, MeasuringTime, FrequencyPrescaling, AngleAtReference, DebounceFilterTime, SignalInvert);
        }

        public void SetTimerCounterPinsSettings(CtrlTC_TimerCounterPinsSettings mask, bool clockPinInverted, bool directionPinInverted, bool resetPinInverted)
        {
            ClockPinInverted = clockPinInverted;
            if ((mask & CtrlTC_TimerCounterPinsSettings.TC_Counter_DirectionPinInverted) != 0)
                DirectionPinInverted = directionPinInverted;
            ResetPinInverted = resetPinInverted;
            TimerCounterPinsSettingsChanged?.Invoke(this, mask, ClockPinInverted, 0, 0, default(CtrlPullUpResistor), DirectionPinInverted, 0, 0, default(CtrlPullUpResistor), ResetPinInverted, 0, 0, default(CtrlPullUpResistor));
        }

        public void SetSensorSettings(CtrlChannelSensorSettingItem mask, string name, CtrlChannelSensorType sensorType, CtrlChannelSensorDataSource sensorDataSource, bool autoDetectTEDS, bool enableTEDS, CtrlChannelLinearizationType linearizationType, double[] linearizationData, CtrlSensorStatus sensorStatus)
        {
            if ((mask & (CtrlChannelSensorSettingItem.Sensor_Setting_SensorName | CtrlChannelSensorSettingItem.CSSI_Name | CtrlChannelSensorSettingItem.Name)) != 0)
                SensorName = name ?? string.Empty;
            if ((mask & (CtrlChannelSensorSettingItem.Sensor_Setting_SensorDataSource | CtrlChannelSensorSettingItem.CSSI_DataSource | CtrlChannelSensorSettingItem.SensorDataSource)) != 0)
                SensorDataSource = sensorDataSource;
            SensorSettingsChanged?.Invoke(this, mask, SensorName, sensorType, SensorDataSource, autoDetectTEDS, enableTEDS, linearizationType, linearizationData, sensorStatus);
        }
    }
}
