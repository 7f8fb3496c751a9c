/*
 * Defines the engine's view of one recorder channel. A subclass answers each group of settings
 * through a protected abstract Read* method, which writes every value and a matching int conflict
 * flag into ref variables the caller supplies. Capability queries go through Get*Capabilities,
 * keyed by the AnalogChannel_*Caps enums. The public members build on these: Index looks the
 * channel up in its recorder, GetCommonSettings has the subclass fill a new block, and
 * GetDisplayFromTo reads the input range. The GetUnsupported* helpers give subclasses a ready
 * answer for any capability they lack.
 */
using System;
using PerceptionDriver;

namespace Perception.Driver.Base
{
    /// <summary>
    /// One channel of a recorder as the engine sees it: the driver reports each group of settings
    /// and capabilities through the Read*/Get* methods, each value with a conflict flag.
    /// </summary>
    public abstract class ChannelBase
    {
        /// <summary>
        /// The recorder whose Channels list holds this channel. Index searches that list, so the
        /// channel's position depends on it.
        /// </summary>
        private DrvRecorder m_Recorder;

        protected ChannelBase(DrvRecorder recorder)
        {
            m_Recorder = recorder;
        }

        /// <summary>
        /// The channel's place in its recorder, counting from 0.
        /// </summary>
        public int Index
        {
            // The position is looked up in the list on every read rather than stored, so it
            // follows any reordering of the recorder's channels.
            get { return m_Recorder.Channels.IndexOf(this); }
        }

        /// <summary>
        /// Method form of Index, with the same lookup and result.
        /// </summary>
        public int GetIndex()
        {
            return Index;
        }

        /// <summary>
        /// True while the engine loads stored settings into the channel.
        /// </summary>
        protected bool ReloadingSettings()
        {
            return m_bReloadingSettings;
        }
        /// <summary>
        /// Backing flag of ReloadingSettings. It starts false, so derived code sees false until it
        /// is set.
        /// </summary>
        private bool m_bReloadingSettings = false;

        /// <summary>
        /// Each subclass states which recording-writer channel type it produces.
        /// </summary>
        public abstract PNRFRecordingWriter.RWChannelType ChannelType { get; }

        /// <summary>
        /// Every call builds a new block and lets the subclass fill it, so callers get a separate
        /// block each time.
        /// </summary>
        public CommonChannelSettingsBlock GetCommonSettings()
        {
            CommonChannelSettingsBlock settingsBlock = new CommonChannelSettingsBlock();
            ReadCommonSettings(settingsBlock);
            return settingsBlock;
        }

        /// <summary>
        /// The display range is the channel's input range.
        /// </summary>
        public void GetDisplayFromTo(out double dDisplayFrom, out double dDisplayTo)
        {
            // Every ref argument must be definitely assigned before the call, hence the zero
            // starts. Only upper and lower are used afterwards.
            double upper = 0, lower = 0, actualUpper = 0, actualLower = 0, span = 0, offset = 0, gain = 0;
            // This one variable receives all eight conflict flags, so after the call it holds
            // whichever was written last. This method ignores it.
            int conflict = 0;
            bool variableGain = false;
            ReadInputRangeSettings(ref upper, ref conflict, ref lower, ref conflict, ref actualUpper, ref conflict, ref actualLower, ref conflict,
                ref span, ref conflict, ref offset, ref conflict, ref gain, ref conflict, ref variableGain, ref conflict);
            // The lower bound becomes the start of the display and the upper bound its end: a
            // range read as lower -10, upper 10 shows from -10 to 10. The actual values, span,
            // offset and gain do not affect the result.
            dDisplayFrom = lower;
            dDisplayTo = upper;
        }

        /// <summary>
        /// Capability answer for an integer setting the channel lacks: usage Unsupported, all
        /// bounds and the step 0, and empty rather than null arrays, so callers can iterate the
        /// lists without a null check.
        /// </summary>
        protected void GetUnsupportedIntegerCapabilities(out PlazaSettingUsage Usage, out int iLower, out int iUpper, out int iStepSize, out int[] iValueList, out PlazaEntryEnabled[] iValueUsageList)
        {
            Usage = PlazaSettingUsage.PlazaSettingUsage_Unsupported;
            iLower = 0;
            iUpper = 0;
            iStepSize = 0;
            iValueList = new int[0];
            iValueUsageList = new PlazaEntryEnabled[0];
        }

        /// <summary>
        /// The same answer for a double setting: Unsupported, zeros and empty lists.
        /// </summary>
        protected void GetUnsupportedDoubleCapabilities(out PlazaSettingUsage Usage, out double dLower, out double dUpper, out double dStepSize, out double[] dValueList, out PlazaEntryEnabled[] dValueUsageList)
        {
            Usage = PlazaSettingUsage.PlazaSettingUsage_Unsupported;
            dLower = 0;
            dUpper = 0;
            dStepSize = 0;
            dValueList = new double[0];
            dValueUsageList = new PlazaEntryEnabled[0];
        }

        /// <summary>
        /// String variant: it has integer bounds but no step, both set to 0, and empty value and
        /// usage lists.
        /// </summary>
        protected void GetUnsupportedStringCapabilities(out PlazaSettingUsage Usage, out int iLower, out int iUpper, out string[] strValueList, out PlazaEntryEnabled[] strValueUsageList)
        {
            Usage = PlazaSettingUsage.PlazaSettingUsage_Unsupported;
            iLower = 0;
            iUpper = 0;
            strValueList = new string[0];
            strValueUsageList = new PlazaEntryEnabled[0];
        }

        /// <summary>
        /// Boolean variant: only a usage and two empty lists, since boolean capabilities carry no
        /// bounds.
        /// </summary>
        protected void GetUnsupportedBooleanCapabilities(out PlazaSettingUsage Usage, out bool[] bValueList, out PlazaEntryEnabled[] bValueUsageList)
        {
            Usage = PlazaSettingUsage.PlazaSettingUsage_Unsupported;
            bValueList = new bool[0];
            bValueUsageList = new PlazaEntryEnabled[0];
        }

        /// <summary>
        /// Each Read* method follows one pattern: the caller passes variables by ref, and the
        /// subclass writes each setting and the conflict flag that follows it. Any value the
        /// subclass leaves untouched keeps what the caller passed in.
        /// </summary>
        protected abstract void ReadAlarmSettings(ref PerceptionDriver.PlazaAlarmMode AlarmMode, ref int ModeConflict, ref double PrimaryLevel, ref int PrimaryLevelConflict, ref double SecondaryLevel, ref int SecondaryLevelConflict, ref PerceptionDriver.PlazaTriggerDirection Direction, ref int DirectionConflict, ref int ChannelSelect, ref int ChannelSelectConflict);
        protected abstract void ReadCalibrationInfo(ref DateTime CalibrationDate, ref int CalibrationDateConflict, ref DateTime VerificationDate, ref int VerificationDateConflict, ref string CalibrationLab, ref int CalibrationLabConflict, ref string VerificationLab, ref int VerificationLabConflict);
        protected abstract void ReadInfoSettings(ref string PhysicalName, ref int PhysicalNameConflict, ref string SerialNumber, ref int SerialNumberConflict, ref string Type, ref int TypeConflict, ref string SoftwareVersion, ref int SoftwareVersionConflict);
        protected abstract void ReadFTCollectionInfoSettings(ref string PhysicalName, ref int PhysicalNameConflict, ref string SerialNumber, ref int SerialNumberConflict, ref string Type, ref int TypeConflict, ref string SoftwareVersion, ref int SoftwareVersionConflict);
        protected abstract void ReadPowerControlsettings(ref bool AmplifierPowerEnabled, ref int AmplifierPowerEnabledConflict, ref bool AmplifierOutEnabled, ref int AmplifierOutEnabledConflict, ref PerceptionDriver.PlazaChPowerStatus PowerStatus, ref int PowerStatusConflict);
        protected abstract void ReadPulseDetectorSettings(ref PerceptionDriver.PlazaPulseDetectorMode DetectorMode, ref int DetectorModeConflict, ref double PulseDetectorWindow, ref int PulseDetectorWindowConflict);
        protected abstract void ReadRepeatTimerSettings(ref PerceptionDriver.PlazaTimerMode TimerMode, ref int TimerModeConflict, ref double TimerWindowStart, ref int TimerWindowStartConflict, ref double TimerWindowWidth, ref int TimerWindowWidthConflict, ref double EventHoldOffTime, ref int EventHoldOffTimeConflict, ref int EventOccurrences, ref int EventOccurrencesConflict);
        protected abstract void ReadBridgeBalancingSettings(ref bool AutoBalancingEnabled, ref int AutoBalancingEnabledConflict, ref double BalanceValue, ref int BalanceValueConflict, ref int GroupBalanceSelection, ref int GroupBalanceSelectionConflict, ref PerceptionDriver.PlazaBalanceStatus BalanceStatus, ref int BalanceStatusConflict);
        protected abstract void ReadBridgeCalibrationSettings(ref bool InternalShuntUsed, ref int InternalShuntUsedConflict, ref double ShuntValue, ref int ShuntValueConflict, ref PerceptionDriver.PlazaCalibrationSource CalibrationSource, ref int CalibrationSourceConflict, ref double ShuntDeflection, ref int ShuntDeflectionConflict, ref bool ShuntAutoCalEnabled, ref int AutoCalEnabledConflict, ref int GroupCalSelection, ref int GroupCalSelectionConflict, ref PerceptionDriver.PlazaCalibrationStatus CalibrationStatus, ref int CalibrationStatusConflict);
        protected abstract void ReadBridgeSetupSettings(ref double OverallSensitivity, ref int OverallSensitivityConflict, ref PerceptionDriver.PlazaCompletionType CompletionType, ref int CompletionTypeConflict, ref PerceptionDriver.PlazaBridgeSetupMode SetupMode, ref int SetupModeConflict, ref double GaugeFactor, ref int GaugeFactorConflict, ref double BridgeFactor, ref int BridgeFactorConflict, ref double NominalValue, ref int NominalValueConflict, ref double Sensitivity, ref int SensitivityConflict, ref double SensorResistance, ref int SensorResistanceConflict, ref double CompletionResistance, ref int CompletionResistanceConflict, ref bool ElasticModulusUsed, ref int ElasticModulusUsedConflict, ref double ElasticModulus, ref int ElasticModulusConflict, ref double NominalValueUnitsScaling, ref int NominalValueUnitsScalingConflict);
        /// <summary>
        /// Unlike the other Read* methods, this one fills a block object instead of ref variables.
        /// GetCommonSettings supplies a new block for it.
        /// </summary>
        protected abstract void ReadCommonSettings(CommonChannelSettingsBlock settingsBlock);
        protected abstract void ReadCouplingSettings(ref PerceptionDriver.PlazaInputCoupling InCoupling, ref int InCouplingConflict, ref PerceptionDriver.PlazaSignalCoupling SigCoupling, ref int SigCouplingConflict, ref double MeasuringPeriod, ref int PeriodConflict, ref double ReferenceLevel, ref int RefLevelConflict, ref double Impedance, ref int ImpedanceConflict, ref double InputCapacityLow, ref int InputCapacityLowConflict, ref double InputCapacityHigh, ref int InputCapacityHighConflict);
        protected abstract void ReadExcitationSettings(ref bool Enable, ref int EnableConflict, ref PerceptionDriver.PlazaExcitationType Type, ref int TypeConflict, ref double Voltage, ref int VoltageConflict, ref double Current, ref int CurrentConflict);
        protected abstract void ReadFilterSettings(ref PerceptionDriver.PlazaFilterType Type, ref int TypeConflict, ref PerceptionDriver.PlazaFilterMode Mode, ref int ModeConflict, ref double TrackingRatio, ref int TrackingRatioConflict, ref double Frequency, ref int FrequencyConflict, ref double TrackingRatioLow, ref int TrackingRatioLowConflict, ref double FrequencyLow, ref int FrequencyLowConflict);
        /// <summary>
        /// GetDisplayFromTo relies on this method writing LowerValue and UpperValue. If it leaves
        /// them alone, the display range stays 0 to 0.
        /// </summary>
        protected abstract void ReadInputRangeSettings(ref double UpperValue, ref int UpperValueConflict, ref double LowerValue, ref int LowerValueConflict, ref double ActualUpperValue, ref int ActualUpperValueConflict, ref double ActualLowerValue, ref int ActualLowerValueConflict, ref double Span, ref int SpanConflict, ref double Offset, ref int OffsetConflict, ref double Gain, ref int GainConflict, ref bool VariableGain, ref int VariableGainConflict);
        protected abstract void ReadThermoCoupleSettings(ref PerceptionDriver.PlazaThermoCoupleType Type, ref int TypeConflict, ref PerceptionDriver.PlazaThermoCoupleScale Scale, ref int ScaleConflict);
        protected abstract void ReadResistanceSettings(ref PerceptionDriver.PlazaResistanceType Type, ref int TypeConflict);
        protected abstract void ReadUserScalingSettings(ref double Multiplier, ref int MultiplierConflict, ref double Offset, ref int OffsetConflict, ref string UserUnits, ref int UserUnitsConflict);
        protected abstract void ReadTestSignalSettings(ref PerceptionDriver.PlazaTestSignalType Type, ref int TypeConflict, ref PerceptionDriver.PlazaTestSignalMode Mode, ref int ModeConflict, ref double Frequency, ref int FrequencyConflict, ref double Amplitude, ref int AmplitudeConflict, ref double Offset, ref int OffsetConflict);
        protected abstract void ReadTriggerLevels(ref PerceptionDriver.PlazaTriggerMode TriggerMode, ref int ModeConflict, ref double PrimaryLevel, ref int PrimaryLevelConflict, ref double SecondaryLevel, ref int SecondaryLevelConflict, ref PerceptionDriver.PlazaTriggerDirection Direction, ref int DirectionConflict, ref double Hysteresis, ref int HysteresisConflict, ref bool DeltaTimeTriggerWindowEnabled, ref int DeltaTimeTriggerWindowEnabledConflict, ref double DeltaTimeTriggerWindow, ref int DeltaTimeTriggerWindowConflict, ref int ChannelSelect, ref int ChannelSelectConflict);
        /// <summary>
        /// LinearizationData is an untyped Array passed by ref, so the subclass may replace it with
        /// an array of any element type.
        /// </summary>
        protected abstract void ReadSensorSettings(ref string Name, ref int NameConflict, ref PerceptionDriver.PlazaSensorType SensorType, ref int SensorTypeConflict, ref PerceptionDriver.PlazaSensorDataSource SensorDataSource, ref int SensorDataSourceConflict, ref bool AutoDetectTEDS, ref int AutoDetectTEDSConflict, ref bool EnableTEDS, ref int EnableTEDSConflict, ref PerceptionDriver.PlazaLinearizationType LinearizationType, ref int LinearizationTypeConflict, ref Array LinearizationData, ref int LinearizationDataConflict, ref PerceptionDriver.PlazaSensorStatus sensorStatus, ref int sensorStatusConflict);
        protected abstract int GetADCConverterBitWidth();
        /// <summary>
        /// Capability queries: the enum value names the setting being asked about, and the subclass
        /// answers with a usage, bounds and step, and a value list with a usage list. The
        /// GetUnsupported* helpers match these signatures; the double-array query uses integer
        /// bounds and lists, like GetUnsupportedIntegerCapabilities.
        /// </summary>
        protected abstract void GetDoubleArrayCapabilities(AnalogChannel_DblArrCaps dblArrCaps, out PerceptionDriver.PlazaSettingUsage Usage, out int iLower, out int iUpper, out int iStepSize, out int[] iValueList, out PerceptionDriver.PlazaEntryEnabled[] iValueUsageList);
        /// <summary>
        /// AnalogChannel_IntCaps names only isChAmpFrequencyLow, so that is the one named key this
        /// query receives.
        /// </summary>
        protected abstract void GetIntegerCapabilities(AnalogChannel_IntCaps AnalogChannel_IntCaps, out PerceptionDriver.PlazaSettingUsage Usage, out int iLower, out int iUpper, out int iStepSize, out int[] iValueList, out PerceptionDriver.PlazaEntryEnabled[] iValueUsageList);
        protected abstract void GetDoubleCapabilities(AnalogChannel_DoubleCaps dblCaps, out PerceptionDriver.PlazaSettingUsage Usage, out double dLower, out double dUpper, out double dStepSize, out double[] dValueList, out PerceptionDriver.PlazaEntryEnabled[] dValueUsageList);
        protected abstract void GetStringCapabilities(AnalogChannel_StringCaps strCaps, out PerceptionDriver.PlazaSettingUsage Usage, out int iLower, out int iUpper, out string[] strValueList, out PerceptionDriver.PlazaEntryEnabled[] strValueUsageList);
        protected abstract void GetBooleanCapabilities(AnalogChannel_BooleanCaps boolCaps, out PerceptionDriver.PlazaSettingUsage Usage, out bool[] bValueList, out PerceptionDriver.PlazaEntryEnabled[] bValueUsageList);
        /// <summary>
        /// Subclasses create and return the monitor data object for the given buffer layout,
        /// trigger mode, time shift, monitor mode and reduction factor.
        /// </summary>
        protected abstract MonitorDataBase SubscribeMonitorDataInternal(int MMPairsPerBuffer, double TimePerBuffer, PerceptionDriver.PlazaMoniTgMode TgMode, double TimeShift, PerceptionDriver.PlazaMoniDataMode MonitorMode, int ReductionFactor);
        /// <summary>
        /// Polling step that each subclass implements; this class gives it no caller of its own.
        /// </summary>
        protected abstract void PollInternal();
    }
}
