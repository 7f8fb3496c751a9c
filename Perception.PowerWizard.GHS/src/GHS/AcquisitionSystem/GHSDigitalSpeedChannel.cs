/*
 * Adapts one hardware timer/counter channel to the PowerWizard digital speed channel, formula
 * input, zero channel and GHS item interfaces. The constructor subscribes to six channel events,
 * and the handlers turn hardware changes into property-change notifications and refresh the cached
 * span list and data-source list. Attaching a setup enables the channel, registers it with the
 * capability restrictor and passes the setup to the clock, direction and reset event-bit channels.
 * Detaching reverses this. Choosing a sensor resolves it in the SensorManager and may clone it
 * into a derived "<sensor>_<channel>_eDrive" sensor, whose mode, coupling and pulses per rotation
 * come from the original sensor's settings. The channel is then pointed at that derived sensor.
 * Disposal detaches the sensor reference, unhooks the events, disposes the event bits and clears
 * the setup.
 */
using Perception.Core;
using Perception.Core.Extensions;
using Perception.Core.Property;
using Perception.Core.TechnicalUnits;
using Perception.PowerWizard.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using Perception.SensorManagement;
using PerceptionCommon;
using Perception.ILO.Engine;
using Perception.ILO.Engine.Interfaces;
using RecordingInterface;
using Perception.Core.Diagnostics;
using Perception.PowerWizard.Data;

namespace Perception.PowerWizard.GHS.AcquisitionSystem
{
    internal class GHSDigitalSpeedChannel : PropertyChanged, IPWChannel, IPWFormulaInput, IPWDigitalSpeedChannel, IGHSItem, IPWZeroChannel
    {
        /// <summary>
        /// Stays NaN until GetAvailableSpans reads the span capability's upper bound. The
        /// constructor calls GetAvailableSpans, so after construction it holds the hardware bound.
        /// SetSpan uses a thousandth of it as the comparison tolerance for the upper value.
        /// </summary>
        private double _highestSpan = double.NaN;
        /// <summary>
        /// Lower counterpart of _highestSpan, set from the capability's lower bound. SetSpan uses a
        /// thousandth of it as the tolerance for the lower value.
        /// </summary>
        private double _lowestSpan = double.NaN;
        /// <summary>
        /// The wrapped hardware channel. Almost every property reads or writes it directly, and it
        /// is compared by reference in ContainsChannel.
        /// </summary>
        private CtrlTimerCounterChannel _channel;
        private IPWEventBitChannel _clockEventBit;
        private IPWEventBitChannel _directionEventBit;
        private IPWEventBitChannel _resetEventBit;
        private IPWConfigSetup _setup;
        private IPWHardwareProvider _provider;
        /// <summary>
        /// Rebuilt by GetAvailableSpans whenever the span capability or the input range changes.
        /// For enumerated, binary and triggered capabilities it also contains the channel's current
        /// span, sorted into place.
        /// </summary>
        private List<double> _availableSpans;
        /// <summary>
        /// Receives RegisterChannel when a setup is attached and UnregisterChannel when it is
        /// removed, including during disposal.
        /// </summary>
        private TimerCounterChannelCapabilityRestrictor _capaRestrictor;
        private GHSIdentification _identifier;
        /// <summary>
        /// Sensor name as last stored by SetSpeedSensor. If a short name could be resolved, this is
        /// the sensor's unique name. An empty string means no sensor is selected.
        /// </summary>
        private string _sensorName = string.Empty;
        /// <summary>
        /// Seeded in the constructor from the channel's current timer/counter mode. Afterwards it
        /// changes only through the UseReferencePulse setter, which re-applies the sensor.
        /// </summary>
        private bool _useReferencePulse;
        /// <summary>
        /// Lazy cache of the channel's data-source names, built on the first ContainsDatasource
        /// call. It is reset to null when the channel name changes so that the next lookup rebuilds
        /// it.
        /// </summary>
        private List<string> _strDataSources = null;
        /// <summary>
        /// Backing value for IPWDigitalSpeedChannel.Span. Its setter only stores the value and
        /// raises a notification; it does not touch the hardware channel.
        /// </summary>
        private double _digitalSpeedSpan = 1000;

        /// <summary>
        /// Takes ownership of the three event-bit channels, which are disposed with this object;
        /// any of them may be null. When initialize is true, both inversion flags are reset, which
        /// writes the direction and reset pin polarity to the hardware.
        /// </summary>
        internal GHSDigitalSpeedChannel(CtrlTimerCounterChannel channel,
            IPWEventBitChannel clockEventBit,
            IPWEventBitChannel directionEventBit,
            IPWEventBitChannel resetEventBit,
            IPWHardwareProvider provider,
            TimerCounterChannelCapabilityRestrictor capabilityRestrictor, 
            bool initialize)
        {
            _capaRestrictor = capabilityRestrictor;

            _provider = provider;
            _channel = channel;
            _resetEventBit = resetEventBit;
            _directionEventBit = directionEventBit;
            _clockEventBit = clockEventBit;
            // Hooks the events before the spans are read, so capability or range changes raised
            // from then on already reach the handlers.
            Hook(_channel);

            _identifier = new GHSIdentification(_channel);

            // Fills _availableSpans, _highestSpan and _lowestSpan from the hardware, so the span
            // properties are valid right after construction.
            GetAvailableSpans();

            // True only if the channel is already in one of the three referenced quadrature modes
            // and the user preference shows reference-pulse settings. Either condition alone gives
            // false.
            _useReferencePulse = GetUsingReferencePulse(_channel) && Preferences.Instance.ShowReferencePulseAndPositionSettings;
            if (initialize)
            {
                InitializeChannel();
            }
        }

        /// <summary>
        /// Setting each property to false writes the matching pin as inverted on the hardware,
        /// because both properties report the opposite of the pin state. It also clears Invert on
        /// the B-pulse and reference-pulse event bits. It runs from the constructor and again
        /// whenever the setup is removed outside disposal.
        /// </summary>
        private void InitializeChannel()
        {
            ((IPWDigitalSpeedChannel)this).InvertSpeed = false;
            ((IPWDigitalSpeedChannel)this).InvertReferencePulse = false;
        }

        /// <summary>
        /// Each subscription here has a matching removal in Unhook. Any handler added here must
        /// also be removed there, because the channel's events keep a reference to this object.
        /// </summary>
        private void Hook(CtrlTimerCounterChannel channel)
        {
            channel.CommonSettingsChanged += OnCommonSettingsChanged;
            channel.CapabilitiesChanged += OnCapabilitiesChanged;
            channel.SensorSettingsChanged += OnSensorSettingsChanged;
            channel.InputRangeSettingsChanged += OnInputRangeSettingsChanged;
            channel.TimerCounterSettingsChanged += OnTimerCounterSettingsChanged;
            channel.TimerCounterPinsSettingsChanged += OnTimerCounterPinsSettingsChanged;
        }

        /// <summary>
        /// Mirrors Hook exactly. DisposeInternal calls it so the hardware channel stops calling
        /// handlers on a disposed wrapper.
        /// </summary>
        private void Unhook(CtrlTimerCounterChannel channel)
        {
            channel.CommonSettingsChanged -= OnCommonSettingsChanged;
            channel.CapabilitiesChanged -= OnCapabilitiesChanged;
            channel.SensorSettingsChanged -= OnSensorSettingsChanged;
            channel.InputRangeSettingsChanged -= OnInputRangeSettingsChanged;
            channel.TimerCounterSettingsChanged -= OnTimerCounterSettingsChanged;
            channel.TimerCounterPinsSettingsChanged -= OnTimerCounterPinsSettingsChanged;
        }

        /// <summary>
        /// ClearSensor runs first because it still needs _channel and _sensorName to remove the
        /// channel from the sensor's target references. The final UpdateSetup(null, true)
        /// unregisters from the restrictor but, because disposing is true, skips disabling the
        /// channel and resetting the inversion flags. It does nothing if no setup was attached.
        /// </summary>
        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                ClearSensor();
                _identifier?.Dispose();

                Unhook(_channel);
                _clockEventBit?.Dispose();
                _directionEventBit?.Dispose();
                _resetEventBit?.Dispose();
                UpdateSetup(null, true);
            }
            base.DisposeInternal(disposing);
        }



        #region IPWChannel

        /// <summary>
        /// The interface Name is the channel's physical name, while UserName below is the channel's
        /// editable name.
        /// </summary>
        string IPWChannel.Name { get { return _channel.PhysicalName; } }
        string IPWChannel.UserName { get { return _channel.Name; } }
        string IPWChannel.Description { get { return "Say more what"; } }
        IPWChannelID IPWChannel.Identification => _identifier;

        /// <summary>
        /// Resets the hardware channel and each event bit that exists, then clears the sensor
        /// through the Sensor setter. If a sensor was set, that setter detaches it and reapplies
        /// the default speed settings via ApplySensor_Speed.
        /// </summary>
        void IPWChannel.SetDefaultSettings()
        {
            _channel.SetDefaultSettings();
            ((IPWChannel)_clockEventBit)?.SetDefaultSettings();
            ((IPWChannel)_directionEventBit)?.SetDefaultSettings();
            ((IPWChannel)_resetEventBit)?.SetDefaultSettings();
            ((IPWDigitalSpeedChannel)this).Sensor = string.Empty;
        }

        /// <summary>
        /// The setter goes through UpdateSetup with disposing false, so attaching enables the
        /// hardware channel and detaching disables it.
        /// </summary>
        IPWConfigSetup IPWChannel.Setup
        {
            get { return _setup; }
            set { UpdateSetup(value, false); }
        }

        /// <summary>
        /// Does nothing when the same setup is assigned again. On attach, the channel is enabled
        /// (unless disposing) and registered. On detach, it is unregistered, then disabled and has
        /// its inversion flags reset. In both cases the new value is copied to each existing event
        /// bit before it is stored.
        /// </summary>
        private void UpdateSetup(IPWConfigSetup value, bool disposing)
        {
            if (_setup != value)
            {
                if (value != null)
                {
                    if (!disposing)
                    {
                        _channel.Enabled = true;
                    }
                    _capaRestrictor.RegisterChannel(_channel);
                }
                else
                {
                    _capaRestrictor.UnregisterChannel(_channel);

                    if (!disposing)
                    {
                        _channel.Enabled = false;
                        InitializeChannel();
                    }
                }

                if (_clockEventBit != null)
                {
                    ((IPWChannel)_clockEventBit).Setup = value;
                }

                if (_directionEventBit != null)
                {
                    ((IPWChannel)_directionEventBit).Setup = value;
                }

                if (_resetEventBit != null)
                {
                    ((IPWChannel)_resetEventBit).Setup = value;
                }

                // InUse is derived from _setup, so both notifications are raised only after the
                // new value has been stored.
                _setup = value;
                NotifyPropertyChanged(nameof(IPWChannel.Setup));
                NotifyPropertyChanged(nameof(IPWChannel.InUse));

                // Takes the requirements from the new setup. When detaching, this is null and
                // SetSetupRestrictions returns at once.
                SetSetupRestrictions(_setup?.ConfigSetupInfo?.Requirements);
            }
        }

        /// <summary>
        /// Returns without changes when there are no requirements. If the setup does not support a
        /// reference pulse, the pulse is switched off, its inversion flag cleared and the angle
        /// offset set to 0. Switching it off through UseReferencePulse also re-applies the sensor
        /// with a non-referenced mode.
        /// </summary>
        private void SetSetupRestrictions(IPWConfigurationSetupRequirements requirements)
        {
            if (requirements == null)
                return;

            bool enabled = requirements.GetCapability(PWCapsBool.s_UseReferencePulseSupported);
            if (!enabled)
            {
                IPWDigitalSpeedChannel chan = this;
                chan.UseReferencePulse = false;
                chan.InvertReferencePulse = false;
                chan.ReferencePulseAngleOffset = 0;
            }
        }

        /// <summary>
        /// Reacts only to the channel-name bit of the mask. It invalidates the data-source cache so
        /// ContainsDatasource rebuilds it, and reports the name change.
        /// </summary>
        private void OnCommonSettingsChanged(object sender, CtrlTC_CommonSettings mask, bool storageEnabled, string name, uint primaryColor, uint secondaryColor, string note1, string note2, string note3, string note4, bool channelEnabled)
        {
            if ((mask & CtrlTC_CommonSettings.TC_CommonSetting_ChannelName) != 0)
            {
                _strDataSources = null;
                NotifyPropertyChanged(nameof(IPWChannel.Name));
            }
        }

        /// <summary>
        /// Compares by reference, so it is true only for the exact channel object this wrapper was
        /// built around.
        /// </summary>
        internal bool ContainsChannel(CtrlTimerCounterChannel item)
        {
            return _channel == item;
        }

        /// <summary>
        /// Reacts only when the mask includes the sensor-name bit and the new name ends with
        /// "_eDrive". In that case the sensor with that unique name is removed from the
        /// SensorManager inside a bulk-change bracket. Other names return without raising the
        /// Sensor notification.
        /// </summary>
        private void OnSensorSettingsChanged(object sender, CtrlChannelSensorSettingItem Mask, string Name, CtrlChannelSensorType SensorType, CtrlChannelSensorDataSource SensorDataSource, bool AutoDetectTEDS, bool EnableTEDS, CtrlChannelLinearizationType LinearizationType, double[] LinearizationData, CtrlSensorStatus sensorStatus)
        {
            if ((Mask & CtrlChannelSensorSettingItem.Sensor_Setting_SensorName) == CtrlChannelSensorSettingItem.Sensor_Setting_SensorName)
            {
                if (string.IsNullOrEmpty(Name))
                    return;

                if (!Name.EndsWith("_eDrive"))
                    return;

                SensorManager s = SensorManager.Instance;
                if (s != null)
                {
                    // Any exception from the lookup or removal is ignored. EndBulkChanges still
                    // runs in the finally block, so the begin/end calls stay paired.
                    try
                    {
                        SensorManager.Instance.BeginBulkChanges();

                        if (SensorManager.Instance.GetSensorByUniqueName(Name) is Sensor objSensor)
                            s.RemoveSensor(objSensor);
                    }
                    catch
                    {
                    }
                    finally
                    {
                        SensorManager.Instance.EndBulkChanges();
                    }
                }

                NotifyPropertyChanged(nameof(IPWDigitalSpeedChannel.Sensor));
            }
        }

        /// <summary>
        /// Either a span change or an upper/lower change invalidates the span. GetAvailableSpans
        /// then re-reads the list and bounds and raises its own three notifications.
        /// </summary>
        private void OnInputRangeSettingsChanged(object sender, CtrlTC_InputRangeSettings Mask, double UpperValue, double LowerValue, double ActualUpperValue, double ActualLowerValue, double Span, double Offset)
        {
            if ((Mask & CtrlTC_InputRangeSettings.TC_InputRange_Span) == CtrlTC_InputRangeSettings.TC_InputRange_Span ||
                (Mask & CtrlTC_InputRangeSettings.TC_InputRange_UpperLower) == CtrlTC_InputRangeSettings.TC_InputRange_UpperLower)
            {
                NotifyPropertyChanged(nameof(IPWDigitalSpeedChannel.Span));
                GetAvailableSpans();
            }
        }

        /// <summary>
        /// Only a change of the debounce filter time bit matters, because MinimumPulseWidth is
        /// computed from that hardware value.
        /// </summary>
        private void OnTimerCounterSettingsChanged(object sender, CtrlTC_TimerCounterSettings Mask, CtrlTimerCounterMode Mode, CtrlResetMode ResetMode, double PulsesPerRotation, double MeasuringTime, int FrequencyPrescaling, double AngleAtReferencePoint, CtrlTimerCounterDeBouncerFilterTime debounce_time, bool signalInvert)
        {
            if (Mask.HasFlag(CtrlTC_TimerCounterSettings.TC_TimerCounter_DebounceFilterTime))
            {
                NotifyPropertyChanged(nameof(IPWDigitalSpeedChannel.MinimumPulseWidth));
            }
        }

        /// <summary>
        /// InvertSpeed reads DirectionPinInverted, so a change of that bit is the only pin change
        /// reported.
        /// </summary>
        private void OnTimerCounterPinsSettingsChanged(object sender, CtrlTC_TimerCounterPinsSettings Mask, bool ClockPinInverted, double ClockPinThreshHoltVoltage, double ClockPinHysteresis, CtrlPullUpResistor ClockPinPullUp, bool DirectionPinInverted, double DirectionPinThreshHoltVoltage, double DirectionPinHysteresis, CtrlPullUpResistor DirectionPinPullUp, bool ResetPinInverted, double ResetPinThreshHoltVoltage, double ResetPinHysteresis, CtrlPullUpResistor ResetPinPullUp)
        {
            if (Mask.HasFlag(CtrlTC_TimerCounterPinsSettings.TC_Counter_DirectionPinInverted))
            {
                NotifyPropertyChanged(nameof(IPWDigitalSpeedChannel.InvertSpeed));
            }
        }
        #endregion

        #region Channel Capabilities

        /// <summary>
        /// Removes this channel from the target references of the sensor named in _sensorName. It
        /// does nothing if the manager is missing, the name is empty or no sensor matches.
        /// _sensorName itself is left unchanged; SetSpeedSensor overwrites it right after calling
        /// this.
        /// </summary>
        private void ClearSensor()
        {
            SensorManager s = SensorManager.Instance;
            if (s != null)
            {
                if (!string.IsNullOrEmpty(_sensorName))
                {
                    if (s.GetSensorByUniqueName(_sensorName) is Sensor objSensor)
                        objSensor.RemoveSettingsTargetReference(_channel);
                }
            }
        }

        /// <summary>
        /// Span-value capability changes rebuild the span list. Signal-inversion capability changes
        /// only re-notify InvertSpeedPossible, because that property queries the capability each
        /// time it is read.
        /// </summary>
        private void OnCapabilitiesChanged(object sender, CtrlTCCapabilities Item, Capabilities args)
        {
            if (Item == CtrlTCCapabilities.TC_CapSpanValueEnable)
            {
                GetAvailableSpans();
            }
            else if(Item == CtrlTCCapabilities.TC_CapInputSignalInversion)
            {
                NotifyPropertyChanged(nameof(IPWDigitalSpeedChannel.InvertSpeedPossible));
            }
        }

        /// <summary>
        /// Takes the permitted values from the span capability and, for enumerated, binary or
        /// triggered entries, adds the current span if it is missing. Example: capability values
        /// 10, 100 and 1000 with a current span of 500 give the list 10, 100, 500, 1000.
        /// </summary>
        private void GetAvailableSpans()
        {
            _channel.GetCapabilities(CtrlTCCapabilities.TC_CapSpanValueEnable, out Capabilities caps);
            _availableSpans = GHSChannelHelper.GetAvailableValuesFromCapabilities(caps);
            if (caps.EntryType == CtrlEntryType.CtrlEntryEnumerated ||
                caps.EntryType == CtrlEntryType.CtrlEntryBinary  ||
                caps.EntryType == CtrlEntryType.CtrlEntryTriggered)
            {
                double span = _channel.Span;
                if (!_availableSpans.Contains(span))
                {
                    _availableSpans.Add(span);
                    _availableSpans.Sort();
                }
            }

            // The capability's bounds are cast to double; SetSpan uses them as tolerance bases.
            _highestSpan = (double)caps.UpperBound;
            _lowestSpan = (double)caps.LowerBound;

            NotifyPropertyChanged(nameof(IPWDigitalSpeedChannel.AvailableSpans));
            NotifyPropertyChanged(nameof(IPWDigitalSpeedChannel.HighestSpan));
            NotifyPropertyChanged(nameof(IPWDigitalSpeedChannel.LowestSpan));
        }

        /// <summary>
        /// Null when there is no channel. The combination checks, mainframe name, recorder type and
        /// capability checks all go through this property.
        /// </summary>
        internal CtrlRecorder Recorder
        {
            get { return _channel?.Recorder; }
        }

        /// <summary>
        /// No integer capability is supported by this channel type, whatever value is requested.
        /// </summary>
        bool IPWChannel.SupportsCapability(PWCapsInt capability, int requiredValue)
        {
            return false;
        }

        /// <summary>
        /// No double capability is supported either.
        /// </summary>
        bool IPWChannel.SupportsCapability(PWCapsDouble capability, double requiredValue)
        {
            return false;
        }

        /// <summary>
        /// Only post-processing support can be true. It is false for Redline and Cyclone templates
        /// and when there is no recorder; otherwise it is true only if the recorder's part number
        /// is the ES210 enumeration value. requiredValue is not consulted.
        /// </summary>
        bool IPWChannel.SupportsCapability(PWCapsBool capability, bool requiredValue)
        {
            switch (capability)
            {
                case PWCapsBool.s_CapSupportsPostProcessing:
                    {
                        if (_provider.TemplateType == PWTemplateType.s_Redline || _provider.TemplateType == PWTemplateType.s_Cyclone)
                            return false;

                        CtrlRecorder recorder = Recorder;
                        if (recorder == null)
                            return false;

                        return recorder.RecorderPartNumberEnum == RecorderPartNumberEnum.g_ES210_0;
                    }
            }

            return false;
        }

        /// <summary>
        /// Accepts only torque and power channels, unlike GetRecorder, so two speed channels are
        /// never reported as a logical combination.
        /// </summary>
        private CtrlRecorder GetLogicalCombinationRecorder(IPWChannel other)
        {
            if (other is GHSDigitalTorqueChannel digitalTorqueChannel)
                return digitalTorqueChannel.Recorder;

            if (other is GHSPowerChannel powerChannel)
                return powerChannel.Recorder;

            return null;
        }

        /// <summary>
        /// Accepts torque, speed and power channels. Any other channel type yields null, which
        /// CanCombineWith treats as incompatible.
        /// </summary>
        private CtrlRecorder GetRecorder(IPWChannel other)
        {
            if (other is GHSDigitalTorqueChannel digitalTorqueChannel)
                return digitalTorqueChannel.Recorder;

            if (other is GHSDigitalSpeedChannel digitalSpeedChannel)
                return digitalSpeedChannel.Recorder;

            if (other is GHSPowerChannel powerChannel)
                return powerChannel.Recorder;

            return null;
        }

        /// <summary>
        /// Two channels can be combined when both recorders sit on the same mainframe object. The
        /// other channel's type must be known to GetRecorder.
        /// </summary>
        bool IPWChannel.CanCombineWith(IPWChannel other)
        {
            CtrlRecorder recorder = GetRecorder(other);
            if (recorder == null)
                return false;

            return recorder.MainFrame == Recorder.MainFrame;
        }

        /// <summary>
        /// A logical combination requires the very same recorder object as this channel, not just
        /// the same mainframe.
        /// </summary>
        bool IPWChannel.IsLogicalCombinationWith(IPWChannel other)
        {
            CtrlRecorder r = GetLogicalCombinationRecorder(other);
            if (r == null)
                return false;

            return r == Recorder;
        }

        IPWHardwareProvider IPWChannel.Provider
        {
            get { return _provider; }
        }

        IReadOnlyList<Tuple<string, string>> IPWChannel.GetAvailableSensors(PWChannelType channelType, PWSensorRequirementType sensorRequirement)
        {
            return GetAvailableSensors(channelType, sensorRequirement);
        }

        /// <summary>
        /// Same value as IPWDigitalSpeedChannel.Sensor, but read-only through this interface.
        /// </summary>
        string IPWChannel.Sensor
        {
            get { return _sensorName; }
        }

        string IPWChannel.Units
        {
            get { return _channel?.TUM_Units; }
        }

        /// <summary>
        /// This channel has no filter: the getter always reports unfiltered and the setter discards
        /// the value.
        /// </summary>
        PWFilterTypes IPWChannel.FilterType
        {
            get { return PWFilterTypes.s_Unfiltered; }
            set { }
        }

        /// <summary>
        /// Reports NaN because there is no filter frequency. Assignments are ignored.
        /// </summary>
        double IPWChannel.FilterFrequency
        {
            get { return double.NaN; }
            set { }
        }

        double IPWChannel.HighestSpan
        {
            get { return _highestSpan; }
        }

        double IPWChannel.LowestSpan
        {
            get { return _lowestSpan; }
        }

        /// <summary>
        /// Derived solely from whether UpdateSetup has stored a setup.
        /// </summary>
        bool IPWChannel.InUse { get { return _setup != null; } }

        /// <summary>
        /// Returns null if either the recorder or its mainframe is missing, rather than throwing.
        /// </summary>
        string IPWChannel.MainframeName
        {
            get
            {
                CtrlRecorder r = Recorder;
                if (r == null)
                    return null;

                CtrlMainFrame mainFrame = r.MainFrame;
                if (mainFrame == null)
                    return null;

                return mainFrame.Name;
            }
        }

        ICtrlChannelGroup IPWChannel.ChannelGroup
        {
            get { return Recorder; }
        }

        /// <summary>
        /// Returns a new empty list on every read, so callers see no selectable filter types.
        /// </summary>
        IReadOnlyList<PWFilterTypes> IPWChannel.AvailableFilterTypes
        {
            get { return new List<PWFilterTypes>(); }
        }

        IReadOnlyList<double> IPWChannel.AvailableFilterFrequencies
        {
            get { return new List<double>(); }
        }

        string IPWChannel.RecorderType
        {
            get { return Recorder?.RecorderPartNumber; }
        }

        /// <summary>
        /// Uses -1 as the index when no channel is wrapped.
        /// </summary>
        int IPWChannel.Index
        {
            get { return _channel?.Index ?? -1; }
        }

        string IPWChannel.CompanionChannelName
        {
            get { return null; }
        }

        string IPWChannel.ChannelType
        {
            get { return _channel.Type; }
        }

        #endregion /* IPWChannel */

        /// <summary>
        /// The real-time formula uses the channel's real-time source name; the post-processing
        /// expression below uses its data-source name. Both are null without a channel.
        /// </summary>
        string IPWFormulaInput.RealTimeExpression
        {
            get { return _channel == null ? null : _channel.RealTimeFormulaSourceName; }
        }

        string IPWFormulaInput.PostProcessingExpression
        {
            get { return _channel == null ? null : _channel.DataSourceName; }
        }

        /// <summary>
        /// A plain stored value that nothing else in this class reads or writes.
        /// </summary>
        PWSignalType IPWFormulaInput.SignalType { get; set; }

        #region IGHSItem
        CtrlMainFrame IGHSItem.Mainframe
        {
            get { return Recorder?.MainFrame; }
        }

        CtrlRecorder IGHSItem.Recorder
        {
            get { return Recorder; }
        }

        /// <summary>
        /// Builds the cache on first use. If the channel is not an IDataSourceProvider or returns
        /// no names, the list is empty and every lookup is false. Matching uses List.Contains, so
        /// it is exact and case-sensitive.
        /// </summary>
        bool IGHSItem.ContainsDatasource(string poolEntryPath)
        {
            if (_strDataSources == null)
            {
                IDataSourceProvider tmpDataSourceProv = _channel as IDataSourceProvider;
                Array arr = tmpDataSourceProv?.DataSourceNames;
                _strDataSources = GetList(arr); 
            }
            return _strDataSources.Contains(poolEntryPath);
        }

        /// <summary>
        /// Walks from the array's lower to its upper bound, so arrays that do not start at 0 are
        /// handled. Entries that are not strings are added as null. A null array gives an empty
        /// list.
        /// </summary>
        private List<string> GetList(Array datasourceName)
        {
            List<string> datasources = new List<string>();
            if (datasourceName == null)
                return datasources;

            for (int i = datasourceName.GetLowerBound(0); i <= datasourceName.GetUpperBound(0); ++i)
            {
                string tmpDataSource = datasourceName.GetValue(i) as string;
                datasources.Add(tmpDataSource);
            }
            return datasources;
        } 
        #endregion

        #region IPWDigitalSpeedChannel 

        /// <summary>
        /// Stores the value locally and notifies only on a real change; the hardware input range is
        /// not changed here.
        /// </summary>
        double IPWDigitalSpeedChannel.Span
        {
            get { return _digitalSpeedSpan; }
            set
            {
                if (_digitalSpeedSpan != value)
                {
                    _digitalSpeedSpan = value;
                    NotifyPropertyChanged(nameof(IPWDigitalSpeedChannel.Span));
                }
            }
        }

        IReadOnlyList<double> IPWDigitalSpeedChannel.AvailableSpans
        {
            get { return AvailableSpans; }
        }

        /// <summary>
        /// Only enabled, name, units and colour come from the caller. The inversion flags,
        /// reference-pulse choice, angle offset and current sensor name are taken from this
        /// object's present state.
        /// </summary>
        void IPWDigitalSpeedChannel.SetSettings(bool enabled, string name, string units, Color color)
        {
            SetSpeedChannel(_channel, enabled, name, units, color, ((IPWDigitalSpeedChannel)this).InvertSpeed, 
                ((IPWDigitalSpeedChannel)this).UseReferencePulse, ((IPWDigitalSpeedChannel)this).InvertReferencePulse, 
                ((IPWDigitalSpeedChannel)this).ReferencePulseAngleOffset, _sensorName);
        }

        /// <summary>
        /// Uses string.Compare, so only an actual change runs SetSpeedSensor, which may rewrite
        /// channel settings, and raises the notification.
        /// </summary>
        string IPWDigitalSpeedChannel.Sensor
        {
            get { return _sensorName; }
            set
            {
                if (string.Compare(_sensorName, value) != 0)
                {
                    SetSpeedSensor(value);
                    NotifyPropertyChanged(nameof(IPWDigitalSpeedChannel.Sensor));
                }
            }
        }

        /// <summary>
        /// Detaches the channel from the previous sensor, resolves a short name to the sensor's
        /// unique name where possible, stores the result and re-applies the speed configuration. A
        /// null name skips the lookup and is stored as null.
        /// </summary>
        private void SetSpeedSensor(string sensorName)
        {
            ClearSensor();
            // `?.Contains(...) == false` is true only for a non-null name without the part
            // splitter. Names that already contain the splitter are treated as unique names.
            if (sensorName?.Contains($"{SensorManager.SENSORNAMEPARTSPLITTER}") == false)
            {
                SensorManager s = SensorManager.Instance;
                if (GHSPowerChannel.GetSensorByShortName(s, _channel, sensorName) is ISensor sensor)
                    sensorName = sensor.UniqueName;
            }

            _sensorName = sensorName;

            ApplySensor_Speed(_channel, this, _useReferencePulse);
        }

        IReadOnlyList<Tuple<string, string>> IPWDigitalSpeedChannel.GetAvailableSensors(PWSensorRequirementType sensorRequirement)
        {
            return GetAvailableSensors(PWChannelType.s_DigitalSpeed, sensorRequirement);
        }

        /// <summary>
        /// Changing the flag calls ApplySensor_Speed, which switches the channel between the
        /// referenced and the plain quadrature mode.
        /// </summary>
        bool IPWDigitalSpeedChannel.UseReferencePulse
        {
            get { return _useReferencePulse; }
            set
            {
                if (_useReferencePulse != value)
                {
                    _useReferencePulse = value;
                    NotifyPropertyChanged(nameof(IPWDigitalSpeedChannel.UseReferencePulse));

                    ApplySensor_Speed(_channel, this, _useReferencePulse);
                }
            }
        }

        CtrlRecorder IPWDigitalSpeedChannel.Recorder
        {
            get { return Recorder; }
        }

        /// <summary>
        /// Polarity is reversed: the property is true when the hardware reset pin is not inverted.
        /// The setter always updates the reference-pulse event bit, but raises a notification only
        /// when the hardware pin actually changes.
        /// </summary>
        bool IPWDigitalSpeedChannel.InvertReferencePulse
        {
            get { return _channel != null && !_channel.ResetPinInverted; }
            set
            {
                IPWEventBitChannel refPulseChannel = ((IPWDigitalSpeedChannel)this).Ref_Pulse_Channel;
                if (refPulseChannel != null)
                    refPulseChannel.Invert = value;
                if (_channel != null)
                {
                    bool resetPinInverted = !value;
                    if (_channel.ResetPinInverted != resetPinInverted)
                    {
                        _channel.ResetPinInverted = resetPinInverted;
                        NotifyPropertyChanged(nameof(IPWDigitalSpeedChannel.InvertReferencePulse));
                    }
                }
            }
        }

        /// <summary>
        /// Reads as 0 without a channel. The setter writes the angle at reference only when it
        /// differs.
        /// </summary>
        double IPWDigitalSpeedChannel.ReferencePulseAngleOffset
        {
            get { return _channel == null ? 0 : _channel.AngleAtReference; }
            set
            {
                if (_channel == null)
                    return;

                if (_channel.AngleAtReference != value)
                {
                    _channel.AngleAtReference = value;
                    NotifyPropertyChanged(nameof(IPWDigitalSpeedChannel.ReferencePulseAngleOffset));
                }
            }
        }

        /// <summary>
        /// The A pulse is the clock event bit, B is the direction bit and Ref is the reset bit; the
        /// inversion setters rely on this mapping.
        /// </summary>
        IPWEventBitChannel IPWDigitalSpeedChannel.A_Pulse_Channel
        {
            get { return _clockEventBit; }
        }

        IPWEventBitChannel IPWDigitalSpeedChannel.B_Pulse_Channel
        {
            get { return _directionEventBit; }
        }

        IPWEventBitChannel IPWDigitalSpeedChannel.Ref_Pulse_Channel
        {
            get { return _resetEventBit; }
        }

        /// <summary>
        /// Same reversed polarity as InvertReferencePulse, applied to the direction pin and the
        /// B-pulse event bit. For example, setting true writes DirectionPinInverted = false.
        /// </summary>
        bool IPWDigitalSpeedChannel.InvertSpeed
        {
            get { return _channel != null && !_channel.DirectionPinInverted; }
            set
            {
                IPWEventBitChannel bPulseChannel = ((IPWDigitalSpeedChannel)this).B_Pulse_Channel;
                if (bPulseChannel != null)
                    bPulseChannel.Invert = value;
                if (_channel != null)
                {
                    bool directionPinInverted = !value;
                    if (_channel.DirectionPinInverted != directionPinInverted)
                    {
                        _channel.DirectionPinInverted = directionPinInverted;
                        NotifyPropertyChanged(nameof(IPWDigitalSpeedChannel.InvertSpeed));
                    }
                }
            }
        }

        /// <summary>
        /// Queries the capability on each read. Inversion counts as possible when the setting is
        /// readable or read-write.
        /// </summary>
        bool IPWDigitalSpeedChannel.InvertSpeedPossible
        {
            get {
                _channel.GetCapabilities(CtrlTCCapabilities.TC_CapInputSignalInversion, out Capabilities caps);
                return caps.SettingUsage == CtrlSettingUsage.CtrlSettingUsageRead ||
                    caps.SettingUsage == CtrlSettingUsage.CtrlSettingUsageReadWrite;
            }
        }

        /// <summary>
        /// The getter maps the hardware debounce time to the PowerWizard enum, and the setter maps
        /// it back. The hardware is written only when the mapped value differs.
        /// </summary>
        PWMinimumPulseWidth IPWDigitalSpeedChannel.MinimumPulseWidth
        {
            get { return GetMinimumPulseWidth(_channel); }
            set
            {
                CtrlTimerCounterDeBouncerFilterTime debounceFilterTime = GetMinimumPulseWidth(value);
                if (_channel.DebounceFilterTime != debounceFilterTime)
                {
                    _channel.DebounceFilterTime = debounceFilterTime;
                    NotifyPropertyChanged(nameof(IPWDigitalSpeedChannel.MinimumPulseWidth));
                }
            }
        }

        /// <summary>
        /// Turns a debounce filter time into the pulse-width enum. A null channel or any unlisted
        /// hardware value maps to Off.
        /// </summary>
        internal static PWMinimumPulseWidth GetMinimumPulseWidth(CtrlTimerCounterChannel channel)
        {
            if (channel == null)
                return PWMinimumPulseWidth.s_Off_0_Ms;

            switch (channel.DebounceFilterTime)
            {
                case CtrlTimerCounterDeBouncerFilterTime.CtrlTimerCounterDebouncerFilterTimeOff:
                    return PWMinimumPulseWidth.s_Off_0_Ms;
                case CtrlTimerCounterDeBouncerFilterTime.CtrlTimerCounterDebouncerFilterTime_8Microsec:
                    return PWMinimumPulseWidth.s_Pulse_8_Microsec;
                case CtrlTimerCounterDeBouncerFilterTime.CtrlTimerCounterDebouncerFilterTime_512Microsec:
                    return PWMinimumPulseWidth.s_Pulse_512_Microsec;
                case CtrlTimerCounterDeBouncerFilterTime.CtrlTimerCounterDebouncerFilterTime_8Millisec:
                    return PWMinimumPulseWidth.s_Pulse_8_Msec;
                case CtrlTimerCounterDeBouncerFilterTime.CtrlTimerCounterDebouncerFilterTime_32Millisec:
                    return PWMinimumPulseWidth.s_Pulse_32_Msec;
                case CtrlTimerCounterDeBouncerFilterTime.CtrlTimerCounterDebouncerFilterTime_64Millisec:
                    return PWMinimumPulseWidth.s_Pulse_64_Msec;
                case CtrlTimerCounterDeBouncerFilterTime.CtrlTimerCounterDebouncerFilterTime_128Millisec:
                    return PWMinimumPulseWidth.s_Pulse_128_Msec;
                default:
                    return PWMinimumPulseWidth.s_Off_0_Ms;
            }
        }

        /// <summary>
        /// Inverse mapping of the overload above. Each listed value round-trips, for example 512 µs
        /// to 512 µs, and unknown values map to filter Off.
        /// </summary>
        internal static CtrlTimerCounterDeBouncerFilterTime GetMinimumPulseWidth(PWMinimumPulseWidth minimumPulseWidth)
        {
            switch (minimumPulseWidth)
            {
                case PWMinimumPulseWidth.s_Off_0_Ms:
                    return CtrlTimerCounterDeBouncerFilterTime.CtrlTimerCounterDebouncerFilterTimeOff;
                case PWMinimumPulseWidth.s_Pulse_8_Microsec:
                    return CtrlTimerCounterDeBouncerFilterTime.CtrlTimerCounterDebouncerFilterTime_8Microsec;
                case PWMinimumPulseWidth.s_Pulse_512_Microsec:
                    return CtrlTimerCounterDeBouncerFilterTime.CtrlTimerCounterDebouncerFilterTime_512Microsec;
                case PWMinimumPulseWidth.s_Pulse_8_Msec:
                    return CtrlTimerCounterDeBouncerFilterTime.CtrlTimerCounterDebouncerFilterTime_8Millisec;
                case PWMinimumPulseWidth.s_Pulse_32_Msec:
                    return CtrlTimerCounterDeBouncerFilterTime.CtrlTimerCounterDebouncerFilterTime_32Millisec;
                case PWMinimumPulseWidth.s_Pulse_64_Msec:
                    return CtrlTimerCounterDeBouncerFilterTime.CtrlTimerCounterDebouncerFilterTime_64Millisec;
                case PWMinimumPulseWidth.s_Pulse_128_Msec:
                    return CtrlTimerCounterDeBouncerFilterTime.CtrlTimerCounterDebouncerFilterTime_128Millisec;
                default:
                    return CtrlTimerCounterDeBouncerFilterTime.CtrlTimerCounterDebouncerFilterTimeOff;
            }
        }

        double IPWDigitalSpeedChannel.PulsesPerRotation
        {
            get { return _channel.PulsesPerRotation; }
        }

        /// <summary>
        /// Returns the quadrature multiplication factor of the current mode. Every X1, X2 and X4
        /// variant (direct, multi-rate, referenced) maps to 1, 2 or 4; for example, X4_Referenced
        /// gives 4. Any other mode gives 1.
        /// </summary>
        int IPWDigitalSpeedChannel.Precision
        {
            get
            {
                CtrlTimerCounterMode TCMode = _channel.TimerCounterMode;
                switch (TCMode)
                {
                    case CtrlTimerCounterMode.CtrlTimerCounter_QuadratureFreq_X1:
                    case CtrlTimerCounterMode.CtrlTimerCounter_QuadratureFreq_X1_direct:
                    case CtrlTimerCounterMode.CtrlTimerCounter_QuadratureFreq_X1_MultiRate:
                    case CtrlTimerCounterMode.CtrlTimerCounter_QuadratureFreq_X1_Referenced:
                    case CtrlTimerCounterMode.CtrlTimerCounter_QuadratureFreq_X1_Referenced_direct:
                        return 1;
                    case CtrlTimerCounterMode.CtrlTimerCounter_QuadratureFreq_X2:
                    case CtrlTimerCounterMode.CtrlTimerCounter_QuadratureFreq_X2_direct:
                    case CtrlTimerCounterMode.CtrlTimerCounter_QuadratureFreq_X2_MultiRate:
                    case CtrlTimerCounterMode.CtrlTimerCounter_QuadratureFreq_X2_Referenced:
                    case CtrlTimerCounterMode.CtrlTimerCounter_QuadratureFreq_X2_Referenced_direct:
                        return 2;
                    case CtrlTimerCounterMode.CtrlTimerCounter_QuadratureFreq_X4:
                    case CtrlTimerCounterMode.CtrlTimerCounter_QuadratureFreq_X4_direct:
                    case CtrlTimerCounterMode.CtrlTimerCounter_QuadratureFreq_X4_MultiRate:
                    case CtrlTimerCounterMode.CtrlTimerCounter_QuadratureFreq_X4_Referenced:
                    case CtrlTimerCounterMode.CtrlTimerCounter_QuadratureFreq_X4_Referenced_direct:
                        return 4;
                    default:
                        return 1;
                }
            }
        }

        /// <summary>
        /// For user-defined spans, the span is computed from the range, for example upper 360 and
        /// lower 0 give 360; otherwise the channel's own Span is returned. It is NaN without a
        /// channel.
        /// </summary>
        private double GetSpan()
        {
            if (_channel == null)
                return double.NaN;

            _channel.GetCapabilities(CtrlTCCapabilities.TC_CapSpanValueEnable, out Capabilities caps);
            return caps.SettingUsage == CtrlSettingUsage.CtrlUserDefined ? _channel.UpperValue - _channel.LowerValue : _channel.Span;

        }

        private void SetSpan(double value)
        {
            SetSpan(_channel, value);
        }

        private IReadOnlyList<double> AvailableSpans
        {
            get { return _availableSpans; }
        }

        /// <summary>
        /// Returns early when there is no channel or when AreSettingsDifferent finds nothing to
        /// change. Otherwise it disables the channel, restores defaults and, if enabled, reprograms
        /// it as an X4 quadrature speed channel with a 0–360 range. If a sensor name is given, it
        /// then attaches that sensor.
        /// </summary>
        private void SetSpeedChannel(CtrlTimerCounterChannel channel, bool enabled, string name, string units, Color color,
            bool invertDirectionPulse, bool useReferencePulse, bool invertReferencePulse, double angleOffset, string sensorName)
        {
            if (channel == null)
                return;

            // Skipping unchanged settings avoids disabling and resetting the hardware channel on
            // every call.
            if (!AreSettingsDifferent(channel, enabled, name, units, color, useReferencePulse, invertReferencePulse, angleOffset, sensorName))
                return;

            // turn it off (if already enabled), otherwise datasources may not update correctly.
            channel.Enabled = false;

            // Set Defaults
            channel.SetDefaultSettings();
            channel.TriggerMode = CtrlChannelTriggerMode.CtrlChannelTriggerMode_Default; // applies to all channels!
            // A disabled request stops after the defaults and trigger mode have been written,
            // leaving the channel disabled.
            if (!enabled)
            {
                channel.Enabled = false;
                return;
            }

            // The mask always includes Enabled. Name and colour bits are added only when supplied,
            // so empty values leave the channel's existing name and colour alone.
            CtrlTC_CommonSettings commonSettings = CtrlTC_CommonSettings.TC_CommonSetting_Enabled;
            if (!string.IsNullOrEmpty(name))
            {
                commonSettings |= CtrlTC_CommonSettings.TC_CommonSetting_ChannelName;
            }

            uint convertedColor = 0;
            if (!color.IsEmpty)
            {
                commonSettings |= CtrlTC_CommonSettings.TC_CommonSetting_PrimaryColor;
                // Alpha is forced to 255 before the OLE conversion. AreSettingsDifferent converts
                // the same way, so its comparison with PrimaryColor matches what is written here.
                convertedColor = (uint)ColorTranslator.ToOle(Color.FromArgb(255, color));
            }
            channel.SetCommonSettings(commonSettings, enabled, name, convertedColor, 0, string.Empty, string.Empty, string.Empty, string.Empty);

            // Only X4 or X4_Referenced is chosen on this path. The X1 and X2 modes are set only
            // through a sensor in SetSpeedSensorAtChannel.
            CtrlTimerCounterMode timerCounterMode = useReferencePulse ? CtrlTimerCounterMode.CtrlTimerCounter_QuadratureFreq_X4_Referenced : CtrlTimerCounterMode.CtrlTimerCounter_QuadratureFreq_X4;
            channel.SetTimerCounterSettings(CtrlTC_TimerCounterSettings.TC_TimerCounter_Mode | CtrlTC_TimerCounterSettings.TC_TimerCounter_AngleAtReference,
                timerCounterMode, CtrlResetMode.CtrlResetToZero, 0, 0, 0, angleOffset, CtrlTimerCounterDeBouncerFilterTime.CtrlTimerCounterDebouncerFilterTimeOff, false);

            // Upper 360 and lower 0, the same values AreSettingsDifferent checks to decide whether
            // reprogramming is needed.
            channel.SetInputRangeSettings(CtrlTC_InputRangeSettings.TC_InputRange_UpperLower | CtrlTC_InputRangeSettings.TC_InputRange_Span,
                360, 0, 0, 0, 0, 0);

            channel.SignalCoupling = CtrlChannelSignalCoupling.SignalCoupling_Frequency_SensorSignal;

            // Writes the inverse of the requested flag, consistent with the InvertSpeed and
            // InvertReferencePulse getters.
            channel.DirectionPinInverted = !invertDirectionPulse;

            channel.ResetPinInverted = !invertReferencePulse;

            if (!string.IsNullOrEmpty(units))
            {
                channel.TUM_Units = units;
            }

            // A non-empty name goes through SetSpeedSensor to SetSpeedSensorAtChannel, so it does
            // not loop back into this method.
            if (!string.IsNullOrEmpty(sensorName))
            {
                SetSpeedSensor(sensorName);
            }
        }

        /// <summary>
        /// Returns true at the first setting that differs from what SetSpeedChannel would write,
        /// and false only when all of them match. Direction-pin inversion is not among the values
        /// compared.
        /// </summary>
        private static bool AreSettingsDifferent(CtrlTimerCounterChannel channel, bool enabled, string name, string units, Color color, bool useReferencePulse, bool invertReferencePulse, double angleOffset, string sensorName)
        {
            if (channel == null)
                return true;

            if (channel.Enabled != enabled)
                return true;

            if (channel.TriggerMode != CtrlChannelTriggerMode.CtrlChannelTriggerMode_Default)
                return true;

            if (channel.Name != name)
                return true;

            if (channel.TUM_Units != units)
                return true;

            // An empty colour is not written by SetSpeedChannel, so it is also not compared.
            if (!color.IsEmpty)
            {
                uint convertedColor = (uint)ColorTranslator.ToOle(Color.FromArgb(255, color));
                if (channel.PrimaryColor != convertedColor)
                    return true;
            }

            CtrlTimerCounterMode timerCounterMode = useReferencePulse ? CtrlTimerCounterMode.CtrlTimerCounter_QuadratureFreq_X4_Referenced : CtrlTimerCounterMode.CtrlTimerCounter_QuadratureFreq_X4;
            if (channel.TimerCounterMode != timerCounterMode)
                return true;

            if (channel.ResetPinInverted != !invertReferencePulse)
                return true;

            if (channel.AngleAtReference != angleOffset)
                return true;

            if (channel.SignalCoupling != CtrlChannelSignalCoupling.SignalCoupling_Frequency_SensorSignal)
                return true;


            if (channel.LowerValue != 0)
                return true;

            if (channel.UpperValue != 360)
                return true;

            // With no sensor, the channel counts as different while it still takes its data from a
            // sensor. With a sensor, the channel's sensor name must equal the derived name. For
            // example, sensor "S1" on channel "Speed" expects "S1_Speed_eDrive".
            if (string.IsNullOrEmpty(sensorName))
            {
                if (channel.SensorDataSource == CtrlChannelSensorDataSource.CtrlChannelSensorFromSensor)
                    return true;
            }
            else
            {
                string s = sensorName + "_" + channel.Name + "_eDrive";

                if (string.Compare(channel.SensorName, s) != 0)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Sets a range centred on zero. For example, a value of 1000 gives lower -500 and upper
        /// 500. A NaN value or a missing channel is ignored, and the hardware is written only when
        /// either bound lies outside 0.1 % of the span limits.
        /// </summary>
        private void SetSpan(CtrlTimerCounterChannel channel, double value)
        {
            if (channel == null)
                return;

            if (double.IsNaN(value))
                return;

            double lower = -(value / 2);
            double upper = value / 2;

            if (!GHSPowerChannel.DoubleCompare(channel.LowerValue, lower, _lowestSpan * 0.001) ||
                !GHSPowerChannel.DoubleCompare(channel.UpperValue, upper, _highestSpan * 0.001))
            {
                channel.SetInputRangeSettings(CtrlTC_InputRangeSettings.TC_InputRange_UpperLower | CtrlTC_InputRangeSettings.TC_InputRange_Span,
                    upper, lower, 0, 0, 0, 0);

            }
        }

        /// <summary>
        /// Passes the channel's sensor-name capability to the helper, which filters it for the
        /// requested channel type and requirement.
        /// </summary>
        private IReadOnlyList<Tuple<string, string>> GetAvailableSensors(PWChannelType channelType, PWSensorRequirementType sensorRequirement)
        {
            _channel.GetCapabilities(CtrlTCCapabilities.TC_CapSensorName, out Capabilities caps);
            return GHSChannelHelper.GetAvailableSensors(caps, channelType, sensorRequirement);
        }

        /// <summary>
        /// Uses the values of the specified PowerWizard channel to set up the eDrive AcqSystem channel and/or create an eDrive sensor in the sensor database.
        /// </summary>
        /// <param name="channel">The AcqSystem channel on which to set up the eDrive sensor.</param>
        /// <param name="powerWizardDigitalSpeedChannel">The PowerWizard channel containing the eDrive settings for this channel.</param>
        private void ApplySensor_Speed(CtrlTimerCounterChannel channel, IPWDigitalSpeedChannel powerWizardDigitalSpeedChannel, bool useReferencePulse)
        {
            if (channel == null)
                return;

            if (powerWizardDigitalSpeedChannel == null)
                return;

            string sensorName = powerWizardDigitalSpeedChannel.Sensor;

            if (string.IsNullOrEmpty(sensorName))
            {
                /* Set to defaults */
                SetSpeedChannel(channel, channel.Enabled, channel.Name, channel.TUM_Units, ColorTranslator.FromOle((int)channel.PrimaryColor),
                    powerWizardDigitalSpeedChannel.InvertSpeed, powerWizardDigitalSpeedChannel.UseReferencePulse, powerWizardDigitalSpeedChannel.InvertReferencePulse,
                    powerWizardDigitalSpeedChannel.ReferencePulseAngleOffset, sensorName);
            }
            else
            {
                SetSpeedSensorAtChannel(channel, sensorName, channel.TUM_Units, useReferencePulse);
            }
        }

        /// <summary>
        /// Finds the selected frequency sensor, first by unique name and then by short name. If the
        /// channel already uses the derived "_eDrive" sensor in the right reference mode, it only
        /// re-adds the target reference. Otherwise it reuses or creates the derived sensor and
        /// points the channel at it with a from-sensor data source.
        /// </summary>
        private static void SetSpeedSensorAtChannel(CtrlTimerCounterChannel channel, string sensorName, string units, bool useReferencePulse)
        {
            if (channel == null)
                return;

            SensorManager s = SensorManager.Instance;

            FrequencySensor sensor = s?.GetSensorByUniqueName(sensorName) as FrequencySensor;
            if (sensor == null && sensorName?.Contains($"{SensorManager.SENSORNAMEPARTSPLITTER}") == false)
            {
                sensor = GHSPowerChannel.GetSensorByShortName(s, channel, sensorName) as FrequencySensor;
            }

            // The derived name combines the selected sensor name and the channel name. For
            // example, "S1" on channel "Speed" gives "S1_Speed_eDrive", which AreSettingsDifferent
            // expects as well.
            string eDriveSensor = sensorName + "_" + channel.Name + "_eDrive";
            if (string.Compare(channel.SensorName, eDriveSensor) == 0)
            {
                // Already setup
                sensor?.AddSettingsTargetReference(channel);

                // If the channel's current reference mode already matches, nothing more is needed.
                // On a mismatch, the channel's sensor name is replaced by a single space before
                // the derived sensor is set up and assigned again.
                bool allreadyUseReferencePulse = GetUsingReferencePulse(channel);
                if (allreadyUseReferencePulse != useReferencePulse)
                {
                    channel.SetSensorSettings(CtrlChannelSensorSettingItem.Sensor_Setting_SensorName,
                        " ", CtrlChannelSensorType.Unknown, CtrlChannelSensorDataSource.CtrlChannelSensorFromCal, false, false,
                        CtrlChannelLinearizationType.Sensitivity, null, CtrlSensorStatus.CtrlSensorStatus_Unknown);
                }
                else
                    return;
            }

            CtrlChannelSensorDataSource datasource = CtrlChannelSensorDataSource.CtrlChannelSensorFromSensor;

            // If a derived sensor with this name already exists, it is reused unchanged and only
            // assigned to the channel at the end.
            FrequencySensor obj = s?.GetSensorByUniqueName(eDriveSensor) as FrequencySensor;

            if (obj == null)
            {
                try
                {
                    SensorManager.Instance.BeginBulkChanges();

                    // The clone is made only from a found original. If no original sensor exists,
                    // obj stays null and the channel's sensor settings are left alone.
                    if (sensor != null )
                        obj = sensor.CloneEx(false) as FrequencySensor;

                    if (obj != null)
                    {
                        SensorManager.CheckSensorAllowed(sensor);
                        sensorName = eDriveSensor;
                        obj.Name = sensorName;

                        // Uses the original sensor's mode, or X1_direct if it cannot be read. Each
                        // direct mode maps to its plain or referenced counterpart, depending on
                        // useReferencePulse. Any other mode logs and returns without adding a
                        // sensor; the finally block still ends the bulk change.
                        CtrlTimerCounterMode tcMode = GetTimerCounterModeFromSensor(sensor);
                        CtrlChannelSignalCoupling couplingMode = CtrlChannelSignalCoupling.SignalCoupling_Frequency_SingleEdgeSensorSignal;
                        if (tcMode == CtrlTimerCounterMode.CtrlTimerCounter_QuadratureFreq_X1_direct)
                        {
                            tcMode = useReferencePulse ? CtrlTimerCounterMode.CtrlTimerCounter_QuadratureFreq_X1_Referenced : CtrlTimerCounterMode.CtrlTimerCounter_QuadratureFreq_X1;
                            couplingMode = CtrlChannelSignalCoupling.SignalCoupling_Frequency_SingleEdgeSensorSignal;
                        }
                        else if (tcMode == CtrlTimerCounterMode.CtrlTimerCounter_QuadratureFreq_X2_direct)
                        {
                            tcMode = useReferencePulse ? CtrlTimerCounterMode.CtrlTimerCounter_QuadratureFreq_X2_Referenced : CtrlTimerCounterMode.CtrlTimerCounter_QuadratureFreq_X2;
                            couplingMode = CtrlChannelSignalCoupling.SignalCoupling_Frequency_SongleSensorSignal;
                        }
                        else if (tcMode == CtrlTimerCounterMode.CtrlTimerCounter_QuadratureFreq_X4_direct)
                        {
                            tcMode = useReferencePulse ? CtrlTimerCounterMode.CtrlTimerCounter_QuadratureFreq_X4_Referenced : CtrlTimerCounterMode.CtrlTimerCounter_QuadratureFreq_X4;
                            couplingMode = CtrlChannelSignalCoupling.SignalCoupling_Frequency_SensorSignal;
                        }
                        else
                        {
                            DiagnosticsLogger.Assert(true, $"Unsupported timer counter mode '{tcMode}'");
                            return;
                        }

                        // Pulses per rotation is computed from the original sensor, because the
                        // clone's settings are converted to base units on the next line.
                        double pulsesPerRotation = GetPulsesPerRotation(sensor);

                        // After conversion, the clone's original input maximum is kept as the
                        // output maximum. The input range is then overwritten with 0–360, matching
                        // the channel range set in SetSpeedChannel.
                        obj.ConvertSensorSettingsToBaseScalingUnitsSensorSettings();
                        object ptr0 = 0;
                        obj.GetSetting(SensorSettingType.Sensor_Input_Maximum, out ptr0);
                        if (ptr0 is double)
                        {
                            obj.SetSetting(SensorSettingType.Sensor_Output_MaximumOriginal, ptr0);
                        }

                        obj.SetSetting(SensorSettingType.Sensor_CtrTC_Mode, tcMode);
                        obj.SetSetting(SensorSettingType.Sensor_Couplings, couplingMode);
                        obj.SetSetting(SensorSettingType.Sensor_Geared_Pulses_Per_Rotation, pulsesPerRotation);
                        obj.SetSetting(SensorSettingType.Sensor_Input_Minimum, 0);
                        obj.SetSetting(SensorSettingType.Sensor_Input_Maximum, 360);

                        // Zero 0 and sensitivity 1 give a pass-through scaling. Output units come
                        // from the channel, and the input units are cleared.
                        List<double> linearizationdata = new List<double> { 0, 1 };
                        obj.SetLinearizationSettings(SensorLinearizationType.Sensor_Lin_Type_ZeroSens, linearizationdata.ToArray(), SensorLinConversionType.Sensor_Lin_Conv_ZeroSens_to_AbsStep);
                        obj.SetSetting(SensorSettingType.Sensor_Output_UnitString_Derived, units);
                        obj.SetSetting(SensorSettingType.Sensor_Output_UnitString_Base, units);
                        obj.SetSetting(SensorSettingType.Sensor_InputUnits, null);
                        // The derived sensor is added to the manager, and the original sensor gets
                        // the channel as a target reference.
                        s.AddSensor(obj);
                        sensor.AddSettingsTargetReference(channel);
                    }
                }
                catch
                {
                    obj = null;
                }
                finally
                {
                    SensorManager.Instance.EndBulkChanges();
                }
            }
            else
                sensorName = eDriveSensor;

            // Runs both for a newly added and for an already existing derived sensor. It writes
            // the derived name and the from-sensor data source to the channel.
            if (obj != null)
                channel.SetSensorSettings(CtrlChannelSensorSettingItem.Sensor_Setting_SensorName | CtrlChannelSensorSettingItem.Sensor_Setting_SensorDataSource, sensorName, CtrlChannelSensorType.Unknown, datasource, false, false,
                    CtrlChannelLinearizationType.Sensitivity, null, CtrlSensorStatus.CtrlSensorStatus_Unknown);

        }

        /// <summary>
        /// True only for the X1, X2 and X4 referenced quadrature modes. The referenced direct
        /// variants and a null channel give false.
        /// </summary>
        private static bool GetUsingReferencePulse(CtrlTimerCounterChannel channel)
        {
            bool referenced = false;
            if (channel == null)
                return referenced;

            switch(channel.TimerCounterMode)
            {
                case CtrlTimerCounterMode.CtrlTimerCounter_QuadratureFreq_X1_Referenced:
                case CtrlTimerCounterMode.CtrlTimerCounter_QuadratureFreq_X2_Referenced:
                case CtrlTimerCounterMode.CtrlTimerCounter_QuadratureFreq_X4_Referenced:
                        referenced = true;
                        break;
            }
            return referenced;
        }

        /// <summary>
        /// Defaults to X1_direct for a null sensor. If the stored value cannot be cast to the mode
        /// enum, the exception is logged and the default is returned.
        /// </summary>
        private static CtrlTimerCounterMode GetTimerCounterModeFromSensor(FrequencySensor objSensor)
        {
            // Get Timer Counter Mode
            CtrlTimerCounterMode tcMode = CtrlTimerCounterMode.CtrlTimerCounter_QuadratureFreq_X1_direct;

            if (objSensor == null)
            {
                return tcMode;
            }

            object outTCMode = null;
            objSensor.GetSetting(SensorSettingType.Sensor_CtrTC_Mode, out outTCMode);
            try
            {
                tcMode = (CtrlTimerCounterMode)outTCMode;
            }
            catch (Exception ex)
            {
                DiagnosticsLogger.ReportException(ex);
            }

            return tcMode;
        }

        /// <summary>
        /// Requires a non-null sensor; the only caller reaches it after cloning from a found
        /// sensor. Any missing range or linearization value gives NaN. Otherwise it returns
        /// sensitivity divided by revolutions per second, computed as maximum / 60.
        /// </summary>
        private static double GetPulsesPerRotation(FrequencySensor objSensor)
        {
            // Get Pulse per rotation and get the original minimum/maximum settings
            // Get Minimum/Maximum
            object outValue = null;
            objSensor.GetSetting(SensorSettingType.Sensor_Input_Minimum, out outValue);
            double minimum = outValue is double ? (double)outValue : double.NaN;
            if (double.IsNaN(minimum))
                return double.NaN;

            outValue = null;
            objSensor.GetSetting(SensorSettingType.Sensor_Input_Maximum, out outValue);
            double maximum = outValue is double ? (double)outValue : double.NaN;

            if (double.IsNaN(maximum))
                return double.NaN;

            // gets zero/sensitivity from the linearization
            SensorLinearizationType linearizationtype = default;
            SensorLinConversionType linconversiontype = default;
            System.Array linearizationdata = null;
            objSensor.GetLinearizationSettings(out linearizationtype, out linearizationdata, out linconversiontype);
            
            double zero = 0;
            double sens = 0;
            // Sensitivity here is the larger absolute range bound divided by the linearization
            // step, computed before unit conversion.
            GetZeroSensitivity(linearizationtype, linearizationdata, linconversiontype, minimum, maximum, out zero, out sens);

            if (double.IsNaN(zero) || double.IsNaN(sens))
                return double.NaN;


            outValue = null;
            objSensor.GetSetting(SensorSettingType.Sensor_Output_UnitString_Base, out outValue);
            string baseUnits = outValue is string ? (string)outValue : string.Empty;

            outValue = null;
            objSensor.GetSetting(SensorSettingType.Sensor_Output_UnitString_Derived, out outValue);
            string derivedUnits = outValue is string ? (string)outValue : string.Empty;

            //convert to Rps
            minimum = ConvertValueToBase(minimum, baseUnits);
            maximum = ConvertValueToBase(maximum, baseUnits);
            zero = ConvertValueToBase(zero, derivedUnits);
            sens = ConvertValueToBase(sens, derivedUnits);

            // Example with units left unchanged: a maximum of 6000 and a step of 0.1 give a
            // sensitivity of 60000 and 100 revolutions per second, so the result is 600. A maximum
            // of 0 returns NaN instead of dividing by zero.
            double RPS = maximum / 60;
            double pulsestotal = sens;
            if (RPS == 0)
            {
                return double.NaN;
            }

            return pulsestotal / RPS;
        }

        /// <summary>
        /// Looks the unit string up in the shared unit table. If no unit is found, the value is
        /// returned unchanged.
        /// </summary>
        private static double ConvertValueToBase(double value, string units)
        {
            UnitString unit = UnitStrings.Instance[units];
            return unit?.DerivedToBase(value) ?? value;
        }

        /// <summary>
        /// Accepts either an absolute/step pair or two points (x1, y1, x2, y2), from which the step
        /// and absolute are derived. Example: points (0, 2) and (10, 7) give step 0.5 and absolute
        /// 2, so zero is -4, and a range of 0 to 100 gives sensitivity 200.
        /// </summary>
        private static void GetZeroSensitivity(SensorLinearizationType linearizationType, System.Array linearizationData, SensorLinConversionType linConversionType,
            double dRangeFrom, double dRangeTo, out double dZero, out double dSensitivity)
        {
            double dAbs = double.NaN;
            double dStep = double.NaN;

            if (linearizationType == SensorLinearizationType.Sensor_Lin_Type_ZeroSens && linConversionType == SensorLinConversionType.Sensor_Lin_Conv_ZeroSens_to_AbsStep
                || linConversionType == SensorLinConversionType.Sensor_Lin_Conv_SimpleLinear)
            {
                // Fewer than two entries, or entries that are not doubles, leave the absolute or
                // step as NaN.
                if (linearizationData.Length >= 2)
                {
                    if (linearizationData.GetValue(0) is double absolute)
                    {
                        dAbs = absolute;
                    }

                    if (linearizationData.GetValue(1) is double step)
                    {
                        dStep = step;
                    }
                }
            }

            if (linearizationType == SensorLinearizationType.Sensor_Lin_Type_ZeroSens && linConversionType == SensorLinConversionType.Sensor_Lin_Conv_Piecewise
                || linearizationType == SensorLinearizationType.Sensor_Lin_Type_Linear && linConversionType == SensorLinConversionType.Sensor_Lin_Conv_uLinear)
            {
                if (linearizationData.Length >= 4)
                {
                    double d1 = double.NaN;
                    double d2 = double.NaN;
                    double d3 = double.NaN;
                    double d4 = double.NaN;

                    if (linearizationData.GetValue(0) is double x1)
                    {
                        d1 = x1;
                    }

                    if (linearizationData.GetValue(1) is double y1)
                    {
                        d2 = y1;
                    }

                    if (linearizationData.GetValue(2) is double x2)
                    {
                        d3 = x2;
                    }

                    if (linearizationData.GetValue(3) is double y2)
                    {
                        d4 = y2;
                    }

                    // Requires all four values to be present and x2 ≠ x1, so the slope never
                    // divides by zero.
                    if (!double.IsNaN(d1) && !double.IsNaN(d2) && !double.IsNaN(d3) && !double.IsNaN(d4) && d3 - d1 != 0.0)
                    {
                        dStep = (d4 - d2) / (d3 - d1);
                        dAbs = d2 - dStep * d1;
                    }
                }
            }

            // Both outputs start as NaN. Zero needs both absolute and step, and sensitivity
            // additionally needs both range bounds.
            dZero = double.NaN;
            dSensitivity = double.NaN;
            if (!double.IsNaN(dAbs) && !double.IsNaN(dStep))
            {
                dZero = -(dAbs / dStep);

                if (!double.IsNaN(dRangeFrom) && !double.IsNaN(dRangeTo))
                {
                    dSensitivity = Math.Max(Math.Abs(dRangeTo), Math.Abs(dRangeFrom)) / dStep;
                }
            }
        }
        #endregion

        #region IPWZeroChannel 

        /// <summary>
        /// The zero-channel Name and Sensor simply forward to the IPWChannel members.
        /// </summary>
        string IPWZeroChannel.Name
        {
            get { return ((IPWChannel)this)?.Name; }
        }

        string IPWZeroChannel.Sensor
        {
            get { return ((IPWChannel)this)?.Sensor; }
        }

        /// <summary>
        /// Returns the first data-source name ending in "Mean". It returns an empty string when
        /// there is no channel, the acquisition-system factory returns null, or nothing matches.
        /// </summary>
        string IPWZeroChannel.DataSourceName
        {
            get
            {
                CtrlTimerCounterChannel channel = _channel;
                if (channel == null)
                    return string.Empty;

                // Find *_Mean field only, not *_Mean_Zero
                List<string> sources = new List<string>();
                CtrlAcquisitionSystem acquisitionSystem = CtrlAcquisitionSystemFactory.Create();
                if (acquisitionSystem == null) return string.Empty;
                Array arr = channel.DataSourceNames;
                if (arr != null)
                {
                    for (int i = arr.GetLowerBound(0), upper = arr.GetUpperBound(0); i <= upper; i++)
                    {
                        object entry = arr.GetValue(i);
                        if (entry != null)
                        {
                            string source = entry.ToString();
                            if (!string.IsNullOrEmpty(source) && source.EndsWith("Mean"))
                            {
                                return source;
                            }
                        }
                    }
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Forwards to the hardware zero function; does nothing without a channel.
        /// </summary>
        void IPWZeroChannel.Zero()
        {
            CtrlTimerCounterChannel channel = _channel;
            if (channel == null)
                return;
            channel.Zero();
        }

        /// <summary>
        /// Undoes the hardware zero. When the channel takes its data from a sensor and the sensor
        /// named in _sensorName is found, it rewrites the input range with the sensor's input
        /// maximum as the upper value and its input minimum as the lower value, passing NaN for the
        /// rest.
        /// </summary>
        void IPWZeroChannel.UndoZero()
        {
            CtrlTimerCounterChannel channel = _channel;
            if (channel == null)
                return;
            channel.UndoZero();
            if (channel.SensorDataSource == CtrlChannelSensorDataSource.CtrlChannelSensorFromSensor)
            {
                SensorManager s = SensorManager.Instance;
                if (s != null)
                {
                    if (s.GetSensorByUniqueName(_sensorName) is Sensor objSensor)
                    {
                        object outPulsesPerRotation = null;
                        objSensor.GetSetting(SensorSettingType.Sensor_Input_Minimum, out outPulsesPerRotation);

                        object outRPMMax = null;
                        objSensor.GetSetting(SensorSettingType.Sensor_Input_Maximum, out outRPMMax);
                        if (outPulsesPerRotation is double && outRPMMax is double)
                        {
                            double dPulsesPerRotation = (double)outPulsesPerRotation;
                            double dMaximumRPM = (double)outRPMMax;
                            channel.SetInputRangeSettings(CtrlTC_InputRangeSettings.TC_InputRange_UpperLower | CtrlTC_InputRangeSettings.TC_InputRange_Span, dMaximumRPM,
                                dPulsesPerRotation, double.NaN, double.NaN, double.NaN, double.NaN);
                        }
                    }
                }
            }
        }

        #endregion
    }
}
