/*
 * Adapts a Common API channel and its first signal to the driver's ChannelBase model: the
 * constructor fetches the IChannel from the DrvRecorder and keeps Signals[0] as the primary
 * signal. Most settings readers report fixed defaults with zero conflict flags. The name, enabled
 * state, units and sample rate come from the Common API objects, and capability queries delegate
 * to the base class's unsupported helpers. Acquisition runs PrepareAcquisition, then repeated
 * GetData calls, then StopAcquisition; prepare adds the signal to the measurement and raises a
 * counter on DrvCommonConfigurationMonitor, and stop undoes both. GetData picks the synchronous or
 * message path from the channel's IsSynchronous flag, stamps each block with an absolute time
 * derived from the measurement start, and passes it through TimeJumpHandler.
 */
using System;
using Perception.Win32;
using System.Diagnostics;
using Perception.Driver.Base;
using Perception.CommonApi.APIWrapper.Interfaces;

namespace Perception.Driver.CommonAPI
{
    /// <summary>
    /// The constructor is protected, so instances come only from derived channel types. These can
    /// override FormatPhysicalName, GetSampleRate, the acquisition timer hooks and ChannelEnabled.
    /// </summary>
    public class DrvChannel : ChannelBase
    {
        /// <summary>
        /// Created and started by StartAcquisitionTime and set back to null by
        /// ResetAcquisitionTime; it stays null until the first start.
        /// </summary>
        private Stopwatch m_TimeSinceLastSample;

        /// <summary>
        /// Backing value for ChannelEnabled. It starts true and is separate from the Common API
        /// channel's own Enabled flag, which ReadCommonSettings reads.
        /// </summary>
        protected bool m_Enabled = true;

        /// <summary>
        /// Stops PrepareAcquisition from adding the signal twice and gates both data readers: while
        /// it is false, GetData yields null. StopAcquisition clears it even when removal throws.
        /// </summary>
        private bool m_bRecordingPrepped;

        protected int m_ChannelIndex;   // physical or data index depending on configuration
        private int m_SignalIndex;          // primary signal index into Signals array
        /// <summary>
        /// Copied from the recorder at construction.
        /// </summary>
        private int m_RecorderIndex;

        protected IChannel m_Channel;           // reference to Common Api channel
        private ISignal m_Signal;               // reference to Common Api signal

        /// <summary>
        /// The same recorder object passed to the base constructor, kept with its DrvRecorder type
        /// for access to Index and CommonMainframe.
        /// </summary>
        private DrvRecorder m_CommonRecorder;

        /// <summary>
        /// Seconds between samples, set in PrepareAcquisition as 1 / GetSampleRate(true); at 1000
        /// Hz it is 0.001. A rate of zero gives positive infinity rather than an exception, because
        /// the division is floating point.
        /// </summary>
        private double m_dSampleInterval;

        /// <summary>
        /// Reset to false on each prepare and set true by the first non-empty async read of that
        /// run.
        /// </summary>
        private bool m_bFirstAsyncSampleReceived;

        /// <summary>
        /// The channel must be fetched before the signal, because m_Signal is taken from the
        /// channel's Signals collection at m_SignalIndex, which is 0.
        /// </summary>
        protected DrvChannel(DrvRecorder recorder, int channelIndex)
            : base(recorder)
        {
            m_SignalIndex = 0;
            m_ChannelIndex = channelIndex;
            m_RecorderIndex = recorder.RecorderIndex;

            m_Channel = recorder.GetChannel(channelIndex);
            m_Signal = m_Channel.Signals[m_SignalIndex];

            m_CommonRecorder = recorder;
        }

        /// <summary>
        /// Exposes the recorder to subclasses with its DrvRecorder type.
        /// </summary>
        protected DrvRecorder CommonApiRecorder
        {
            get
            {
                return m_CommonRecorder;
            }
        }

        /// <summary>
        /// Synchronous Common API channels are written as analog channels and all others as message
        /// channels. GetData uses this same test to choose between the sync and async read paths.
        /// </summary>
        public override PNRFRecordingWriter.RWChannelType ChannelType
        {
            get
            {
                return m_Channel.IsSynchronous ? PNRFRecordingWriter.RWChannelType.ChannelType_Analog : PNRFRecordingWriter.RWChannelType.ChannelType_Message;
            }
        }

        // AlarmSettings
        #region

        protected override void ReadAlarmSettings(ref PerceptionDriver.PlazaAlarmMode AlarmMode, ref int ModeConflict, ref double PrimaryLevel, ref int PrimaryLevelConflict, ref double SecondaryLevel, ref int SecondaryLevelConflict, ref PerceptionDriver.PlazaTriggerDirection Direction, ref int DirectionConflict, ref int ChannelSelect, ref int ChannelSelectConflict)
        {
            // Alarms are reported as off. The levels 1 and 2 are fixed values and are not read
            // from the channel.
            AlarmMode = PerceptionDriver.PlazaAlarmMode.PlazaAlarmMode_Off;
            ModeConflict = 0;
            PrimaryLevel = 1;
            PrimaryLevelConflict = 0;
            SecondaryLevel = 2;
            SecondaryLevelConflict = 0;
            Direction = PerceptionDriver.PlazaTriggerDirection.PlazaTriggerDirection_Absolute;
            DirectionConflict = 0;
            ChannelSelect = 0;
            ChannelSelectConflict = 0;
        }

        #endregion

        // CalibrationSettings
        #region

        protected override void ReadCalibrationInfo(ref DateTime CalibrationDate, ref int CalibrationDateConflict, ref DateTime VerificationDate, ref int VerificationDateConflict, ref string CalibrationLab, ref int CalibrationLabConflict, ref string VerificationLab, ref int VerificationLabConflict)
        {
            // No calibration data is exposed, so both dates are DateTime.MinValue and both lab
            // names are empty.
            CalibrationDate = DateTime.MinValue;
            CalibrationDateConflict = 0;
            VerificationDate = DateTime.MinValue;
            VerificationDateConflict = 0;
            CalibrationLab = string.Empty;
            CalibrationLabConflict = 0;
            VerificationLab = string.Empty;
            VerificationLabConflict = 0;
        }

        #endregion

        // InfoSettings
        #region

        protected override void ReadInfoSettings(ref string PhysicalName, ref int PhysicalNameConflict, ref string SerialNumber, ref int SerialNumberConflict, ref string Type, ref int TypeConflict, ref string SoftwareVersion, ref int SoftwareVersionConflict)
        {
            // Only the physical name carries information; the other identity fields are empty.
            PhysicalName = FormatPhysicalName();
            PhysicalNameConflict = 0;
            SerialNumber = string.Empty;
            SerialNumberConflict = 0;
            Type = string.Empty;
            TypeConflict = 0;
            SoftwareVersion = String.Empty;
            SoftwareVersionConflict = 0;
        }

        protected override void ReadFTCollectionInfoSettings(ref string PhysicalName, ref int PhysicalNameConflict,
            ref string SerialNumber, ref int SerialNumberConflict, ref string Type, ref int TypeConflict,
            ref string SoftwareVersion, ref int SoftwareVersionConflict)
        {
            // Reports the same values as ReadInfoSettings: the formatted physical name and empty
            // strings for everything else.
            PhysicalName = FormatPhysicalName();
            PhysicalNameConflict = 0;
            SerialNumber = String.Empty;
            SerialNumberConflict = 0;
            Type = String.Empty;
            TypeConflict = 0;
            SoftwareVersion = String.Empty;
            SoftwareVersionConflict = 0;
        }

        #endregion

        // PowerSettings
        #region

        protected override void ReadPowerControlsettings(ref bool AmplifierPowerEnabled, ref int AmplifierPowerEnabledConflict, ref bool AmplifierOutEnabled, ref int AmplifierOutEnabledConflict, ref PerceptionDriver.PlazaChPowerStatus PowerStatus, ref int PowerStatusConflict)
        {
            // Amplifier power and output are reported as disabled and the power status as off.
            AmplifierPowerEnabled = false;
            AmplifierPowerEnabledConflict = 0;
            AmplifierOutEnabled = false;
            AmplifierOutEnabledConflict = 0;
            PowerStatus = PerceptionDriver.PlazaChPowerStatus.PlazaChPowerStatus_Off;
            PowerStatusConflict = 0;
        }

        #endregion

        // PulseDetectorSettings
        #region

        protected override void ReadPulseDetectorSettings(ref PerceptionDriver.PlazaPulseDetectorMode DetectorMode, ref int DetectorModeConflict, ref double PulseDetectorWindow, ref int PulseDetectorWindowConflict)
        {
            // The pulse detector is reported as off, with a zero window.
            DetectorMode = PerceptionDriver.PlazaPulseDetectorMode.PlazaPulseDetectorMode_Off;
            DetectorModeConflict = 0;
            PulseDetectorWindow = 0;
            PulseDetectorWindowConflict = 0;
        }

        #endregion

        // RepeatTimerSettings
        #region

        protected override void ReadRepeatTimerSettings(ref PerceptionDriver.PlazaTimerMode TimerMode, ref int TimerModeConflict, ref double TimerWindowStart, ref int TimerWindowStartConflict, ref double TimerWindowWidth, ref int TimerWindowWidthConflict, ref double EventHoldOffTime, ref int EventHoldOffTimeConflict, ref int EventOccurrences, ref int EventOccurrencesConflict)
        {
            // The repeat timer is reported as off, with every window, hold-off and count value at
            // zero.
            TimerMode = PerceptionDriver.PlazaTimerMode.PlazaTimerMode_Off;
            TimerModeConflict = 0;
            TimerWindowStart = 0;
            TimerWindowStartConflict = 0;
            TimerWindowWidth = 0;
            TimerWindowWidthConflict = 0;
            EventHoldOffTime = 0;
            EventHoldOffTimeConflict = 0;
            EventOccurrences = 0;
            EventOccurrencesConflict = 0;
        }

        #endregion

        // BridgeBalancingSettings
        #region

        protected override void ReadBridgeBalancingSettings(ref bool AutoBalancingEnabled, ref int AutoBalancingEnabledConflict, ref double BalanceValue, ref int BalanceValueConflict, ref int GroupBalanceSelection, ref int GroupBalanceSelectionConflict, ref PerceptionDriver.PlazaBalanceStatus BalanceStatus, ref int BalanceStatusConflict)
        {
            // Auto-balancing is reported as disabled, with a zero balance value and an
            // unknown-error balance status.
            AutoBalancingEnabled = false;
            AutoBalancingEnabledConflict = 0;
            BalanceValue = 0;
            BalanceValueConflict = 0;
            GroupBalanceSelection = 0;
            GroupBalanceSelectionConflict = 0;
            BalanceStatus = PerceptionDriver.PlazaBalanceStatus.PlazaBalanceStatus_Error_Unknown;
            BalanceStatusConflict = 0;
        }

        #endregion

        // BridgeCalibrationSettings
        #region

        protected override void ReadBridgeCalibrationSettings(ref bool InternalShuntUsed, ref int InternalShuntUsedConflict, ref double ShuntValue, ref int ShuntValueConflict, ref PerceptionDriver.PlazaCalibrationSource CalibrationSource, ref int CalibrationSourceConflict, ref double ShuntDeflection, ref int ShuntDeflectionConflict, ref bool ShuntAutoCalEnabled, ref int AutoCalEnabledConflict, ref int GroupCalSelection, ref int GroupCalSelectionConflict, ref PerceptionDriver.PlazaCalibrationStatus CalibrationStatus, ref int CalibrationStatusConflict)
        {
            // No shunt calibration is reported: values are zero or false, the source is internal
            // and the status is fixed.
            InternalShuntUsed = false;
            InternalShuntUsedConflict = 0;
            ShuntValue = 0;
            ShuntValueConflict = 0;
            CalibrationSource = PerceptionDriver.PlazaCalibrationSource.PlazaCalibrationSource_Internal;
            CalibrationSourceConflict = 0;
            ShuntDeflection = 0;
            ShuntDeflectionConflict = 0;
            ShuntAutoCalEnabled = false;
            AutoCalEnabledConflict = 0;
            GroupCalSelection = 0;
            GroupCalSelectionConflict = 0;
            CalibrationStatus = PerceptionDriver.PlazaCalibrationStatus.PlazaCalibrationStatus_No_Dark_Cal_Available;
            CalibrationStatusConflict = 0;
        }

        #endregion

        // BridgeSetupSettings
        #region

        protected override void ReadBridgeSetupSettings(ref double OverallSensitivity, ref int OverallSensitivityConflict, ref PerceptionDriver.PlazaCompletionType CompletionType, ref int CompletionTypeConflict, ref PerceptionDriver.PlazaBridgeSetupMode SetupMode, ref int SetupModeConflict, ref double GaugeFactor, ref int GaugeFactorConflict, ref double BridgeFactor, ref int BridgeFactorConflict, ref double NominalValue, ref int NominalValueConflict, ref double Sensitivity, ref int SensitivityConflict, ref double SensorResistance, ref int SensorResistanceConflict, ref double CompletionResistance, ref int CompletionResistanceConflict, ref bool ElasticModulusUsed, ref int ElasticModulusUsedConflict, ref double ElasticModulus, ref int ElasticModulusConflict, ref double NominalValueUnitsScaling, ref int NominalValueUnitsScalingConflict)
        {
            // Every bridge setup value is zero, false or none except NominalValueUnitsScaling,
            // which is 1. All conflict flags are 0.
            OverallSensitivity = 0;
            CompletionType = PerceptionDriver.PlazaCompletionType.PlazaCompletionType_None;
            SetupMode = PerceptionDriver.PlazaBridgeSetupMode.PlazaBridgeSetupMode_BFactor;
            GaugeFactor = 0;
            BridgeFactor = 0;
            NominalValue = 0;
            Sensitivity = 0;
            SensorResistance = 0;
            CompletionResistance = 0;
            ElasticModulusUsed = false;
            ElasticModulus = 0;
            NominalValueUnitsScaling = 1;
            OverallSensitivityConflict = 0;
            CompletionTypeConflict = 0;
            SetupModeConflict = 0;
            GaugeFactorConflict = 0;
            BridgeFactorConflict = 0;
            NominalValueConflict = 0;
            SensitivityConflict = 0;
            SensorResistanceConflict = 0;
            CompletionResistanceConflict = 0;
            ElasticModulusUsedConflict = 0;
            ElasticModulusConflict = 0;
            NominalValueUnitsScalingConflict = 0;
        }

        #endregion

        // Common Settings
        #region

        protected override void ReadCommonSettings(CommonChannelSettingsBlock settingsBlock)
        {
            // Enabled and SamplingEnabled both mirror the Common API channel's Enabled flag. The
            // name prefers the Common API channel name and falls back to FormatPhysicalName when
            // that name is null or empty.
            settingsBlock.Mode.Value = PerceptionDriver.PlazaScMode.PlazaScMode_Config;
            settingsBlock.Mode.Conflict = 0;
            settingsBlock.SamplingEnabled.Value = settingsBlock.Enabled.Value = m_Channel.Enabled;
            settingsBlock.SamplingEnabled.Conflict = settingsBlock.Enabled.Conflict = 0;
            if (string.IsNullOrEmpty(m_Channel.Name))
            {
                settingsBlock.Name.Value = FormatPhysicalName();
            }
            else
            {
                settingsBlock.Name.Value = m_Channel.Name;
            }
            settingsBlock.Name.Conflict = 0;
            settingsBlock.SignalConditionerType.Value = 3;
            settingsBlock.SignalConditionerType.Conflict = 0;
        }

        #endregion
        // CouplingSettings
        #region

        protected override void ReadCouplingSettings(ref PerceptionDriver.PlazaInputCoupling InCoupling, ref int InCouplingConflict, ref PerceptionDriver.PlazaSignalCoupling SigCoupling, ref int SigCouplingConflict, ref double MeasuringPeriod, ref int PeriodConflict, ref double ReferenceLevel, ref int RefLevelConflict, ref double Impedance, ref int ImpedanceConflict, ref double InputCapacityLow, ref int InputCapacityLowConflict, ref double InputCapacityHigh, ref int InputCapacityHighConflict)
        {
            // InputCapacityLow, InputCapacityHigh and their conflict flags are not assigned here,
            // so they keep whatever values the caller passed in.
            InCoupling = PerceptionDriver.PlazaInputCoupling.PlazaInputCoupling_DC;
            InCouplingConflict = 0;
            SigCoupling = PerceptionDriver.PlazaSignalCoupling.PlazaSignalCoupling_Ground_Referenced;
            SigCouplingConflict = 0;
            MeasuringPeriod = 0;
            PeriodConflict = 0;
            ReferenceLevel = 0;
            RefLevelConflict = 0;
            Impedance = 0;
            ImpedanceConflict = 0;
        }

        #endregion

        // ExcitationSettings
        #region

        protected override void ReadExcitationSettings(ref bool Enable, ref int EnableConflict, ref PerceptionDriver.PlazaExcitationType Type, ref int TypeConflict, ref double Voltage, ref int VoltageConflict, ref double Current, ref int CurrentConflict)
        {
            Enable = false;
            EnableConflict = 0;
            Type = PerceptionDriver.PlazaExcitationType.PlazaExcitationType_Voltage;
            TypeConflict = 0;
            Voltage = 0;
            VoltageConflict = 0;
            Current = 0;
            CurrentConflict = 0;
        }

        #endregion

        // FilterSettings
        #region

        protected override void ReadFilterSettings(ref PerceptionDriver.PlazaFilterType Type, ref int TypeConflict, ref PerceptionDriver.PlazaFilterMode Mode, ref int ModeConflict, ref double TrackingRatio, ref int TrackingRatioConflict, ref double Frequency, ref int FrequencyConflict, ref double TrackingRatioLow, ref int TrackingRatioLowConflict, ref double FrequencyLow, ref int FrequencyLowConflict)
        {
            // The filter is reported as a fixed 2-pole Bessel low-pass with zero frequencies and
            // tracking ratios of 1.
            Type = PerceptionDriver.PlazaFilterType.PlazaFilterType_Bessel_2_Pole;
            TypeConflict = 0;
            Mode = PerceptionDriver.PlazaFilterMode.PlazaFilterMode_Low;
            ModeConflict = 0;
            TrackingRatio = 1;
            TrackingRatioConflict = 0;
            Frequency = 0;
            FrequencyConflict = 0;
            TrackingRatioLow = 1;
            TrackingRatioLowConflict = 0;
            FrequencyLow = 0;
            FrequencyLowConflict = 0;
        }

        #endregion

        // InputRangeSettings
        #region

        protected override void ReadInputRangeSettings(ref double UpperValue, ref int UpperValueConflict, ref double LowerValue, ref int LowerValueConflict, ref double ActualUpperValue, ref int ActualUpperValueConflict, ref double ActualLowerValue, ref int ActualLowerValueConflict, ref double Span, ref int SpanConflict, ref double Offset, ref int OffsetConflict, ref double Gain, ref int GainConflict, ref bool VariableGain, ref int VariableGainConflict)
        {
            // The range is fixed at 0 to 100000 for both the nominal and actual values. Span is
            // derived from them: 100000 - 0 = 100000.
            UpperValue = 100000;
            UpperValueConflict = 0;
            LowerValue = 0;
            LowerValueConflict = 0;
            ActualUpperValue = 100000;
            ActualUpperValueConflict = 0;
            ActualLowerValue = 0;
            ActualLowerValueConflict = 0;
            Span = UpperValue - LowerValue;
            SpanConflict = 0;
            Offset = 0;
            OffsetConflict = 0;
            Gain = 0;
            GainConflict = 0;
            VariableGain = false;
            VariableGainConflict = 0;
        }

        #endregion

        // ThermocoupleSettings
        #region

        protected override void ReadThermoCoupleSettings(ref PerceptionDriver.PlazaThermoCoupleType Type, ref int TypeConflict, ref PerceptionDriver.PlazaThermoCoupleScale Scale, ref int ScaleConflict)
        {
            // Fixed thermocouple type and Celsius scale; nothing is read from the channel.
            Type = PerceptionDriver.PlazaThermoCoupleType.PlazaThermoCoupleType_Kfenster;
            TypeConflict = 0;
            Scale = PerceptionDriver.PlazaThermoCoupleScale.PlazaThermoCoupleScale_Celcius;
            ScaleConflict = 0;
        }

        #endregion

        // ResistanceSettings
        #region

        protected override void ReadResistanceSettings(ref PerceptionDriver.PlazaResistanceType Type, ref int TypeConflict)
        {
            // Resistance measurement is reported as off.
            Type = PerceptionDriver.PlazaResistanceType.PlazaResistanceType_Off;
            TypeConflict = 0;
        }
        #endregion

        // UserScalingSettings
        #region

        protected override void ReadUserScalingSettings(ref double Multiplier, ref int MultiplierConflict, ref double Offset, ref int OffsetConflict, ref string UserUnits, ref int UserUnitsConflict)
        {
            // The multiplier and offset are constants; only the units come from the primary
            // signal's YUnit.
            Multiplier = 1;
            MultiplierConflict = 0;
            Offset = 0;
            OffsetConflict = 1;
            UserUnits = m_Signal.YUnit;
            UserUnitsConflict = 0;
        } 
        #endregion

        // TestSignalSettings
        #region

        protected override void ReadTestSignalSettings(ref PerceptionDriver.PlazaTestSignalType Type, ref int TypeConflict, ref PerceptionDriver.PlazaTestSignalMode Mode, ref int ModeConflict, ref double Frequency, ref int FrequencyConflict, ref double Amplitude, ref int AmplitudeConflict, ref double Offset, ref int OffsetConflict)
        {
        }
        #endregion

        // TriggerLevels
        #region

        protected override void ReadTriggerLevels(ref PerceptionDriver.PlazaTriggerMode TriggerMode, ref int ModeConflict, ref double PrimaryLevel, ref int PrimaryLevelConflict, ref double SecondaryLevel, ref int SecondaryLevelConflict, ref PerceptionDriver.PlazaTriggerDirection Direction, ref int DirectionConflict, ref double Hysteresis, ref int HysteresisConflict, ref bool DeltaTimeTriggerWindowEnabled, ref int DeltaTimeTriggerWindowEnabledConflict, ref double DeltaTimeTriggerWindow, ref int DeltaTimeTriggerWindowConflict, ref int ChannelSelect, ref int ChannelSelectConflict)
        {
        }

        #endregion

        // SensorSettings
        #region

        protected override void ReadSensorSettings(ref string Name, ref int NameConflict, ref PerceptionDriver.PlazaSensorType SensorType, ref int SensorTypeConflict, ref PerceptionDriver.PlazaSensorDataSource SensorDataSource, ref int SensorDataSourceConflict, ref bool AutoDetectTEDS, ref int AutoDetectTEDSConflict, ref bool EnableTEDS, ref int EnableTEDSConflict, ref PerceptionDriver.PlazaLinearizationType LinearizationType, ref int LinearizationTypeConflict, ref Array LinearizationData, ref int LinearizationDataConflict, ref PerceptionDriver.PlazaSensorStatus sensorStatus, ref int sensorStatusConflict)
        {
            // No sensor is reported. LinearizationData is set to an empty double array rather than
            // null, so callers receive a zero-length array.
            Name = string.Empty;
            NameConflict = 0;
            SensorType = PerceptionDriver.PlazaSensorType.PlazaSensorType_None;
            SensorTypeConflict = 0;
            SensorDataSource = PerceptionDriver.PlazaSensorDataSource.PlazaSensorDataSource_None;
            SensorDataSourceConflict = 0;
            AutoDetectTEDS = true;
            AutoDetectTEDSConflict = 0;
            EnableTEDS = true;
            EnableTEDSConflict = 0;
            LinearizationType = PerceptionDriver.PlazaLinearizationType.PlazaLinearizationType_None;
            LinearizationTypeConflict = 0;
            LinearizationData = new double[0];
            LinearizationDataConflict = 0;
            sensorStatus = PerceptionDriver.PlazaSensorStatus.PlazaSensorStatus_Unknown;
            sensorStatusConflict = 0;
        }

        #endregion

        #region Physical Capabilities
        protected override int GetADCConverterBitWidth()
        {
            return 0;   // Not supported by Common API.
        }

        #endregion

        // Capabilities
        #region 

        protected override void GetDoubleArrayCapabilities(AnalogChannel_DblArrCaps dblArrCaps, out PerceptionDriver.PlazaSettingUsage Usage, out int iLower, out int iUpper, out int iStepSize, out int[] iValueList, out PerceptionDriver.PlazaEntryEnabled[] iValueUsageList)
        {
            // Every double-array capability is answered by the integer unsupported helper,
            // whatever dblArrCaps is.
            GetUnsupportedIntegerCapabilities(out Usage, out iLower, out iUpper, out iStepSize, out iValueList, out iValueUsageList);
        }

        protected override void GetIntegerCapabilities(AnalogChannel_IntCaps AnalogChannel_IntCaps, out PerceptionDriver.PlazaSettingUsage Usage, out int iLower, out int iUpper, out int iStepSize, out int[] iValueList, out PerceptionDriver.PlazaEntryEnabled[] iValueUsageList)
        {
            // The helper runs first so every out parameter is assigned. For isChAmpFrequencyLow
            // only, the values are then overridden with the full int range, a step of 1 and null
            // lists, and the setting is still marked unsupported. Any other value returns the
            // helper's defaults unchanged.
            GetUnsupportedIntegerCapabilities(out Usage, out iLower, out iUpper, out iStepSize, out iValueList, out iValueUsageList);
            switch (AnalogChannel_IntCaps)
            {
                case AnalogChannel_IntCaps.isChAmpFrequencyLow:
                    {
                        Usage = PerceptionDriver.PlazaSettingUsage.PlazaSettingUsage_Unsupported;
                        iLower = int.MinValue;
                        iUpper = int.MaxValue;
                        iStepSize = 1;
                        iValueList = null;
                        iValueUsageList = null;
                    }
                    break;
                default:
                    return;
            }
        }

        protected override void GetDoubleCapabilities(AnalogChannel_DoubleCaps dblCaps, out PerceptionDriver.PlazaSettingUsage Usage, out double dLower, out double dUpper, out double dStepSize, out double[] dValueList, out PerceptionDriver.PlazaEntryEnabled[] dValueUsageList)
        {
            // Reports the setting as unsupported, whatever dblCaps is.
            GetUnsupportedDoubleCapabilities(out Usage, out dLower, out dUpper, out dStepSize, out dValueList, out dValueUsageList);
        }

        protected override void GetStringCapabilities(AnalogChannel_StringCaps strCaps, out PerceptionDriver.PlazaSettingUsage Usage, out int iLower, out int iUpper, out string[] strValueList, out PerceptionDriver.PlazaEntryEnabled[] strValueUsageList)
        {
            // Reports the setting as unsupported, whatever strCaps is.
            GetUnsupportedStringCapabilities(out Usage, out iLower, out iUpper, out strValueList, out strValueUsageList);
        }

        protected override void GetBooleanCapabilities(AnalogChannel_BooleanCaps boolCaps, out PerceptionDriver.PlazaSettingUsage Usage, out bool[] bValueList, out PerceptionDriver.PlazaEntryEnabled[] bValueUsageList)
        {
            // Reports the setting as unsupported, whatever boolCaps is.
            GetUnsupportedBooleanCapabilities(out Usage, out bValueList, out bValueUsageList);
        }
        #endregion

        // SubscribeMonitorDataInternal
        #region

        protected override MonitorDataBase SubscribeMonitorDataInternal(int MMPairsPerBuffer, double TimePerBuffer, PerceptionDriver.PlazaMoniTgMode TgMode, double TimeShift, PerceptionDriver.PlazaMoniDataMode MonitorMode, int ReductionFactor)
        {
            // Only raw monitor mode is served, with a MonitorData built over this channel and the
            // given buffer parameters; any other mode returns null.
            if (MonitorMode == PerceptionDriver.PlazaMoniDataMode.PlazaMoniDataMode_Raw)
            {
                return new MonitorData(this, MMPairsPerBuffer, TimePerBuffer, TgMode, TimeShift, MonitorMode, ReductionFactor);
            }
            return null;
        }

        #endregion

        // PollInternal
        #region

        protected override void PollInternal()
        {

        }
        #endregion

        #region

        /// <summary>
        /// Builds "Ch " + CommonHelper.GetNameFromNumber applied to the recorder's Index +
        /// GetIndex() formatted with D1. D1 sets a minimum of one digit, so 3 becomes "3" and 12
        /// stays "12". Used as the display name whenever the Common API name is empty.
        /// </summary>
        protected virtual string FormatPhysicalName()
        {
            return "Ch " + CommonHelper.GetNameFromNumber(m_CommonRecorder.Index) +
                                                    String.Format("{0:D1}", GetIndex());
        }

        /// <summary>
        /// Returns the primary signal's rate whatever bHighRate is. PrepareAcquisition calls it
        /// with true, and derived classes may override it.
        /// </summary>
        internal virtual double GetSampleRate(bool bHighRate)
        {
            return m_Signal.Samplerate;
        }
        #endregion

        #region

        /// <summary>
        /// Repeated calls return true at once until StopAcquisition runs, without adding the signal
        /// or raising the counter again. If an exception occurs, the failure is asserted and false
        /// is returned.
        /// </summary>
        internal bool PrepareAcquisition()
        {
            if (m_bRecordingPrepped)
            {
                return true;
            }

            try
            {
                // Reset before the signal joins the measurement, so the first async read of this
                // run is tracked afresh.
                m_bFirstAsyncSampleReceived = false;
                double dSamplingFrequencyInHz = GetSampleRate(true);
                m_dSampleInterval = 1 / dSamplingFrequencyInHz;

                // The counter is raised only after AddToMeasurement returns, so an add that throws
                // leaves it unchanged.
                m_Signal.AddToMeasurement();
                DrvCommonConfigurationMonitor.s_nSignalsAddedToMeasurement++;

                m_bRecordingPrepped = true;
            }
            catch (Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                m_bRecordingPrepped = false;
            }

            return m_bRecordingPrepped;
        }

        /// <summary>
        /// Removes the signal and lowers the counter. If RemoveFromMeasurement throws, the counter
        /// is left as it was, but the prepared flag is still cleared, so a later PrepareAcquisition
        /// adds the signal again.
        /// </summary>
        internal void StopAcquisition()
        {
            try
            {
                m_Signal.RemoveFromMeasurement();
                DrvCommonConfigurationMonitor.s_nSignalsAddedToMeasurement--;
                // Clamps at zero, so a stop without a matching prepare cannot leave the counter
                // negative: 0 becomes -1 and is reset to 0.
                DrvCommonConfigurationMonitor.s_nSignalsAddedToMeasurement = Math.Max(0, DrvCommonConfigurationMonitor.s_nSignalsAddedToMeasurement);
            }
            catch (Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }

            m_bRecordingPrepped = false;
        }

        #endregion

        #region

        /// <summary>
        /// Returns null when the channel is not prepared or no usable values are available.
        /// Otherwise it returns the array that TimeJumpHandler produces for the block just read.
        /// </summary>
        internal DataBlock[] GetData()
        {
            if (ChannelType == PNRFRecordingWriter.RWChannelType.ChannelType_Message)
            {
                return GetLastAsyncData();
            }
            else
            {
                return GetLastSyncData();
            }
        }

        private SyncDataBlock[] GetLastSyncData()
        {
            double[] data = null;
            int SampleCount = 0;
            double StartTimeRelative, EndTimeRelative;
            // A false result discards the out values and makes GetData return null for this call.
            if (!GetLastSyncData(out StartTimeRelative, out EndTimeRelative, out SampleCount, out data))
            {
                return null;
            }

            // create Start Time
            double dStartAbs = WCommonApiFactory.Instance.CommonApiEnvironment.MeasurementStartUTCTime();
            // The relative start is added to the measurement start, both in seconds. For example,
            // a measurement start of 100.0 and a relative 2.5 give 102.5, which is then converted
            // to a DateTime.
            dStartAbs += StartTimeRelative;
            DateTime StartTimeAbsolute = CommonHelper.ConvertTimeInSecondsSince2000ToDateTime(dStartAbs);

            // The interval comes from m_dSampleInterval, set at prepare time, not from this read's
            // sample count and time span.
            SyncDataBlock dataBlock = new SyncDataBlock(Index, StartTimeRelative, EndTimeRelative, m_dSampleInterval, StartTimeAbsolute);
            dataBlock.SetData(data);
            return TimeJumpHandler.CheckForTimeJumpsWithinBlock(dataBlock);
        }

        /// <summary>
        /// On every failure path the out values are NaN, NaN, -1 and null, so callers must check
        /// the return value. It fails when the channel is not prepared, when GetValues throws or
        /// returns null, when the read holds no samples, or when either time is NaN.
        /// </summary>
        private bool GetLastSyncData(out double StartTimeRelative, out double EndTimeRelative, out int SampleCount, out double[] data)
        {
            StartTimeRelative = double.NaN;
            EndTimeRelative = double.NaN;
            SampleCount = -1;
            data = null;
            if (!m_bRecordingPrepped)
            {
                return false;
            }

            IMeasurementValues values;
            try
            {
                // Reads through Signals[0], the same index m_Signal was taken from in the
                // constructor.
                values = m_Channel.Signals[0].GetValues();
            }
            catch (Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                return false;
            }

            if (values == null)
            {
                return false;
            }

            if (values.Count <= 0)
            {
                return false;
            }

            if (double.IsNaN(values.StartTime) || double.IsNaN(values.EndTime))
            {
                return false;
            }

            // An overrun is only asserted as information; the values are still returned.
            percLib32.PERC_ASSERT_INFO(!values.OverrunOccured, "GetLastSyncData::OverrunOccured");

            StartTimeRelative = values.StartTime;
            EndTimeRelative = values.EndTime;
            SampleCount = values.Count;

            data = values.Values;
            return true;
        }

        /// <summary>
        /// Unlike the sync path, NaN start or end times are not rejected here. The block also
        /// carries the per-sample TimeStamps along with the values.
        /// </summary>
        private AsyncDataBlock[] GetLastAsyncData()
        {
            if (!m_bRecordingPrepped)
            {
                return null;
            }

            IMeasurementValues values;
            try
            {
                values = m_Signal.GetValues();
            }
            catch (Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                return null;
            }

            if (values == null)
            {
                return null;
            }

            if (values.Count <= 0)
            {
                return null;
            }

            percLib32.PERC_ASSERT_INFO(!values.OverrunOccured, "GetLastAsyncData::OverrunOccured");

            // The absolute start uses the same sum as the sync path: relative start plus
            // measurement start, both in seconds.
            double StartTimeRelative = values.StartTime;
            double EndTimeRelative = values.EndTime;

            // create Start Time
            DateTime StartTimeAbsolute = CommonHelper.ConvertTimeInSecondsSince2000ToDateTime(
                StartTimeRelative + WCommonApiFactory.Instance.CommonApiEnvironment.MeasurementStartUTCTime());

            // Marks that this prepared run has delivered at least one non-empty async read.
            if (!m_bFirstAsyncSampleReceived)
            {
                m_bFirstAsyncSampleReceived = true;
            }

            // The fixed m_dSampleInterval is still passed, even though each sample carries its own
            // timestamp.
            AsyncDataBlock dataBlock = new AsyncDataBlock(Index, StartTimeRelative, EndTimeRelative, m_dSampleInterval, StartTimeAbsolute);
            dataBlock.SetData(values.Values, values.TimeStamps);

            return TimeJumpHandler.CheckForTimeJumpsWithinBlock(dataBlock);
        }
        #endregion

        #region

        /// <summary>
        /// Replaces any earlier stopwatch with a new one started from zero.
        /// </summary>
        internal virtual void StartAcquisitionTime()
        {
            m_TimeSinceLastSample = new Stopwatch();
            m_TimeSinceLastSample.Start();
        }

        /// <summary>
        /// Drops the stopwatch, leaving the field null until StartAcquisitionTime runs again.
        /// </summary>
        internal virtual void ResetAcquisitionTime()
        {
            m_TimeSinceLastSample = null;
        }
        #endregion

        /// <summary>
        /// Derived channels may override this property; the base getter and setter only read and
        /// write m_Enabled.
        /// </summary>
        protected virtual bool ChannelEnabled
        {
            get
            {
                return m_Enabled;
            }

            set
            {
                m_Enabled = value;
            }
        }

        /// <summary>
        /// Skipped while ReloadingSettings() is true. Otherwise it pushes this channel to the
        /// device through the mainframe's AssignSensor.
        /// </summary>
        protected void UpdateChannelInCommonAPI()
        {
            if (ReloadingSettings())
            {
                return;
            }

            m_CommonRecorder.CommonMainframe.Device.AssignSensor(m_Channel);
        }

        /// <summary>
        /// Gives other driver classes access to the underlying Common API channel.
        /// </summary>
        internal IChannel Channel
        {
            get
            {
                return m_Channel;
            }
        }
    }
}
