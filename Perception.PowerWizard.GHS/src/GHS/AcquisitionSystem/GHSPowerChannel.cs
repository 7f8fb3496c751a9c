/*
 * Wraps one hardware acquisition channel as an abstract power-analysis channel and exposes it
 * through the channel, formula-input, item and zero-channel interfaces. The constructor subscribes
 * to the channel's change events and caches the spans, filter frequencies and filter types that
 * the channel's capabilities allow. The event handlers refresh these caches and raise
 * property-change notifications by name, so bound views stay current. Assigning a setup enables
 * the channel and registers it with the capability restrictor; clearing the setup reverses both.
 * Assigning a sensor resolves it through the sensor manager, clones it into a per-channel sensor
 * whose name ends in "_eDrive", and points the channel's sensor settings at that clone.
 */
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Data.PowerConfiguration;
using Perception.PowerWizard.Interfaces;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Perception.ILO.Engine;
using Perception.ILO.Engine.Interfaces;
using PerceptionCommon;
using Perception.Core.Numerics;
using Perception.Core.Threading;
using Perception.Core.Extensions;
using Perception.Core.Property;
using System.IO;
using System.Xml.XPath;
using Perception.Core;
using Perception.Core.Xml;
using Perception.ILO;
using System.Xml.Serialization;
using Perception.SensorManagement;

namespace Perception.PowerWizard.GHS.AcquisitionSystem
{
    /// <summary>
    /// Abstract base. Subclasses reach the hardware through the protected Channel, Span, Invert,
    /// AutoRangeEnabled and Sensor members, and they may override InUse and
    /// OnCommonSettingsChanged.
    /// </summary>
    internal abstract class GHSPowerChannel : PropertyChanged, IPWChannel, IPWFormulaInput, IGHSItem, IPWZeroChannel
    {
        private IPWHardwareProvider _provider;
        /// <summary>
        /// The hardware channel. Most members null-check it, but the constructor, Hook and the
        /// capability readers dereference it directly, so construction needs a non-null channel.
        /// </summary>
        protected ILO.Engine.CtrlChannel _channel;

        private IPWConfigSetup _setup;
        /// <summary>
        /// Both bounds stay NaN until GetAvailableSpans reads the span capability. _lowestSpan also
        /// scales the tolerance that the Span setter uses.
        /// </summary>
        private double _highestSpan = double.NaN;
        private double _lowestSpan = double.NaN;

        /// <summary>
        /// Each list is replaced as a whole by its Get... method, never edited from outside, and is
        /// exposed only as IReadOnlyList.
        /// </summary>
        private List<double> _availableSpans;
        private List<double> _availableFrequencies;
        private List<PWFilterTypes> _availableFilterTypes;

        /// <summary>
        /// May be null; every use goes through ?. so a channel without a restrictor still works.
        /// </summary>
        private AnalogChannelCapabilityRestrictor _capaRestrictor;
        private IPWChannelID _identifier;
        /// <summary>
        /// Keyed by the identifier string of the identification object created in the constructor.
        /// </summary>
        private DataProviderProperties _properties;


        /// <summary>
        /// Events are hooked before the three caches are filled, so capability changes that arrive
        /// during construction also reach the handlers. GetAvailableSpans gets true here, so span
        /// notifications are raised even at construction.
        /// </summary>
        internal GHSPowerChannel(ILO.Engine.CtrlChannel channel, IPWHardwareProvider provider, AnalogChannelCapabilityRestrictor capaRestrictor)
        {
            this._capaRestrictor = capaRestrictor;
            this._provider = provider;
            this._channel = channel;
            this.Hook(this._channel);
            this._identifier = new GHSIdentification(channel);
            this._properties = new DataProviderProperties(this._identifier.Identifier);
            this.GetAvailableSpans(true);
            this.GetAvailableFilterFrequencies();
            this.GetAvailableFilterFilterTypes();
        }

        /// <summary>
        /// Hook and Unhook must list the same six handlers, otherwise disposal leaves this object
        /// attached to the hardware channel.
        /// </summary>
        private void Hook(ILO.Engine.CtrlChannel channel)
        {
            channel.SignalConditionerCommonSettingsChanged += OnCommonSettingsChanged;
            channel.ScInputRangeSettingsChanged += OnInputRangeSettingsChanged;
            channel.CapabilitiesChanged += OnCapabilitiesChanged;
            channel.SensorSettingsChanged += OnSensorSettingsChanged;
            channel.ScFilterSettingsChanged += OnFilterSettingsChanged;
            channel.CompanionChannelChanged += OnCompanionChannelChanged;
        }

        private void Unhook(ILO.Engine.CtrlChannel channel)
        {
            channel.SignalConditionerCommonSettingsChanged -= OnCommonSettingsChanged;
            channel.ScInputRangeSettingsChanged -= OnInputRangeSettingsChanged;
            channel.CapabilitiesChanged -= OnCapabilitiesChanged;
            channel.SensorSettingsChanged -= OnSensorSettingsChanged;
            channel.ScFilterSettingsChanged -= OnFilterSettingsChanged;
            channel.CompanionChannelChanged -= OnCompanionChannelChanged;
        }

        /// <summary>
        /// ClearSensor runs while _sensorName is still set, so the sensor's target reference to
        /// this channel can still be found. UpdateSetup(null, true) then unregisters from the
        /// restrictor and drops the formula listener, but leaves channel.Enabled as it is.
        /// </summary>
        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                ClearSensor();
                this._identifier?.Dispose();
                this.Unhook(this._channel);
                this.UpdateSetup(null, true);
            }

            base.DisposeInternal(disposing);
        }

        protected DataProviderProperties Properties
        {
            get { return this._properties; }
            set { this._properties = value; }
        }


        #region Event handler

        /// <summary>
        /// Each bit in the mask selects the notifications to raise; bits not tested here are
        /// ignored. Subclasses may override this to react to more bits.
        /// </summary>
        protected virtual void OnCommonSettingsChanged(object sender, CtrlChannelSettingItem mask, CtrlChannelSignalConditionerMode mode, bool storageEnabled, string name, uint primaryColor, uint secondaryColor, string userNote1, string userNote2, string userNote3, string userNote4, bool samplingEnabled)
        {
            //Sensor name is part of the channelname, so fire a change event
            if ((mask & CtrlChannelSettingItem.CSI_Name) != 0)
            {
                // Drops the cached data source names so that ContainsDatasource reads them fresh
                // from the channel on its next call.
                _strDataSources = null;
                NotifyPropertyChanged("Name");
            }

            if ((mask & CtrlChannelSettingItem.CSI_Mode) != 0)
            {
                NotifyPropertyChanged("InUse");
            }
        }

        /// <summary>
        /// Each mask bit maps to a fixed set of property names. The span cache is rebuilt with
        /// fireEvents false because the span-related notifications follow directly below.
        /// </summary>
        private void OnInputRangeSettingsChanged(object sender, CtrlInputRangeSettingItem Mask, double UpperValue, double LowerValue, double ActualUpperValue, double ActualLowerValue, double Span, double Offset, double Gain, bool VariableGain, bool autoRangeEnabled, double autoRangeTime, bool signalInvert)
        {
            if ((Mask & CtrlInputRangeSettingItem.IRSI_Span) != 0)
            {
                GetAvailableSpans(false);
                NotifyPropertyChanged("Span");
                NotifyPropertyChanged("AvailableSpans");
                NotifyPropertyChanged("HighestSpan");
                NotifyPropertyChanged("LowestSpan");
            }

            if ((Mask & CtrlInputRangeSettingItem.IRSI_AutoEnabled) != 0)
            {
                NotifyPropertyChanged("AutoRangeEnabled");
            }

            if ((Mask & CtrlInputRangeSettingItem.IRSI_Invert) != 0)
            {
                NotifyPropertyChanged("InvertCurrent");
                NotifyPropertyChanged("InvertVoltage");
                NotifyPropertyChanged("InvertSpeed");
                NotifyPropertyChanged("InvertTorque");
            }

            // AmplifierSpan is derived, not stored, so a change to either actual bound only needs
            // a notification.
            if ((Mask & CtrlInputRangeSettingItem.IRSI_ActualLowerValue) != 0 ||
                (Mask & CtrlInputRangeSettingItem.IRSI_ActualUpperValue) != 0)
            {
                NotifyPropertyChanged("AmplifierSpan");
            }
        }

        /// <summary>
        /// Exactly one capability kind is handled per event. Each refresh method raises its own
        /// notifications: GetAvailableSpans because it is passed true, and the two filter methods
        /// unconditionally.
        /// </summary>
        private void OnCapabilitiesChanged(object sender, CtrlChannelCapabilities Item, Capabilities args)
        {
            if (Item == CtrlChannelCapabilities.CCC_InputRangeSpan)
            {
                this.GetAvailableSpans(true);
            }
            else if (Item == CtrlChannelCapabilities.CCC_ScFilterSettingFrequency)
            {
                this.GetAvailableFilterFrequencies();
            }
            else if (Item == CtrlChannelCapabilities.CCC_ScFilterSettingTypes)
            {
                this.GetAvailableFilterFilterTypes();
            }
            else if (Item == CtrlChannelCapabilities.CCC_InputRangeInvert)
            {
                NotifyPropertyChanged("InvertCurrentPossible");
                NotifyPropertyChanged("InvertVoltagePossible");
                NotifyPropertyChanged("InvertSpeedPossible");
                NotifyPropertyChanged("InvertTorquePossible");
            }
        }

        /// <summary>
        /// Reacts only when the name bit is set and the reported name is non-empty and ends in
        /// "_eDrive". Otherwise it returns before notifying "Sensor".
        /// </summary>
        private void OnSensorSettingsChanged(object sender, CtrlChannelSensorSettingItem Mask, string Name, CtrlChannelSensorType SensorType, CtrlChannelSensorDataSource SensorDataSource, bool AutoDetectTEDS, bool EnableTEDS, CtrlChannelLinearizationType LinearizationType, double[] LinearizationData, CtrlSensorStatus sensorStatus)
        {
            if ((Mask & CtrlChannelSensorSettingItem.CSSI_Name) == CtrlChannelSensorSettingItem.CSSI_Name)
            {
                if (string.IsNullOrEmpty(Name))
                    return;

                if (!Name.EndsWith("_eDrive"))
                    return;

                var sensorManger = Perception.SensorManagement.SensorManager.Instance;

                if (sensorManger != null)
                {
                    try
                    {
                        // The lookup and removal are bracketed by Begin/EndBulkChanges. The
                        // finally block closes the bracket even when the lookup or the removal
                        // throws.
                        SensorManager.Instance.BeginBulkChanges();
                        if (sensorManger.GetSensorByUniqueName(Name) is Sensor sensor)
                        {
                            sensorManger.RemoveSensor(sensor);
                        }
                    }

                    catch { }
                    finally
                    {
                        SensorManager.Instance.EndBulkChanges();
                    }
                }

                NotifyPropertyChanged("Sensor");
            }
        }

        /// <summary>
        /// Only the frequency bit raises a notification. Type, mode and tracking-ratio changes pass
        /// silently.
        /// </summary>
        private void OnFilterSettingsChanged(object sender, CtrlFilterSettingItem Mask, CtrlChannelFilterType Type, CtrlChannelFilterMode Mode, double TrackingRatio, double Frequency, double ActualFrequency, double TrackingRatioLow, double FrequencyLow, double ActualFrequencyLow)
        {
            if ((Mask & CtrlFilterSettingItem.FSI_Frequency) == CtrlFilterSettingItem.FSI_Frequency)
            {
                NotifyPropertyChanged("FilterFrequency");
            }
        }

        private void OnCompanionChannelChanged(object sender, EventArgs e)
        {
            NotifyPropertyChanged("CompanionChannelName");
        }

        #endregion

        #region Common IWPChannel

        /// <summary>
        /// Name is the hardware's physical name, and UserName below is the user-set name. Both
        /// return "N/A" when there is no channel.
        /// </summary>
        string IPWChannel.Name
        {
            get
            {
                if (this._channel == null)
                    return "N/A";

                return this._channel.PhysicalName;
            }
        }

        string IPWChannel.UserName
        {
            get
            {
                if (this._channel == null)
                    return "N/A";

                return this._channel.Name;
            }
        }

        string IPWChannel.Description
        {
            get { return "Say what"; }
        }

        IPWChannelID IPWChannel.Identification
        {
            get { return _identifier; }
        }

        /// <summary>
        /// Resets the hardware first and then assigns an empty sensor through the Sensor setter. If
        /// no sensor was set, the setter returns early and the channel is not reconfigured again.
        /// </summary>
        void IPWChannel.SetDefaultSettings()
        {
            this._channel?.SetDefaultSettings();
            this.Sensor = string.Empty;
        }

        IPWConfigSetup IPWChannel.Setup
        {
            get { return this._setup; }
            set { this.UpdateSetup(value, false); }
        }

        /// <summary>
        /// No-op when the same setup instance is assigned again. A non-null setup enables the
        /// channel unless disposing and registers it with the restrictor. A null setup unregisters
        /// the channel and disables it unless disposing.
        /// </summary>
        private void UpdateSetup(IPWConfigSetup value, bool disposing)
        {
            if (this._setup != value)
            {
                if (value != null)
                {
                    if (!disposing)
                    {
                        this._channel.Enabled = true;
                    }

                    this._capaRestrictor?.RegisterChannel(this._channel);
                }
                else
                {
                    this._capaRestrictor?.UnregisterChannel(this._channel);

                    if (!disposing)
                    {
                        this._channel.Enabled = false;
                    }
                }


                // The old setup's collection must be read before _setup is overwritten, so the
                // CollectionChanged handler moves from the old formulas collection to the new one.
                System.Collections.Specialized.INotifyCollectionChanged optionalFormulas = this._setup?.OptionalFormulas as System.Collections.Specialized.INotifyCollectionChanged;
                if (optionalFormulas != null)
                    optionalFormulas.CollectionChanged -= OnOptionalFormulasCollectionChanged;
                this._setup = value;
                optionalFormulas = this._setup?.OptionalFormulas as System.Collections.Specialized.INotifyCollectionChanged;
                if (optionalFormulas != null)
                    optionalFormulas.CollectionChanged += OnOptionalFormulasCollectionChanged;

                this.NotifyPropertyChanged("Setup");
                // InUse is derived from _setup being non-null, so it changes together with Setup.
                this.NotifyPropertyChanged("InUse");
            }
        }

        /// <summary>
        /// GetAvailableFilterFilterTypes omits Bessel while the setup's optional formulas contain
        /// the custom filter, so any change to that collection can change the type list.
        /// </summary>
        private void OnOptionalFormulasCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            this.NotifyPropertyChanged("Setup");

            //Filter types may have changed
            this.GetAvailableFilterFilterTypes();
        }

        /// <summary>
        /// Another power channel must sit on the same recorder. Digital torque and digital speed
        /// channels only need the same mainframe. Every other channel type returns false.
        /// </summary>
        bool IPWChannel.CanCombineWith(IPWChannel other)
        {

            if (other is GHSPowerChannel ghs)
            {
                return ghs?.Recorder == this.Recorder;
            }

            else if (other is GHSDigitalTorqueChannel ghst)
            {
                return ghst?.Recorder?.MainFrame == this.Recorder?.MainFrame;
            }

            else if (other is GHSDigitalSpeedChannel ghss)
            {
                return (ghss)?.Recorder?.MainFrame == this.Recorder?.MainFrame;
            }

            return false;
        }

        /// <summary>
        /// Stricter than CanCombineWith: all three accepted channel kinds must share the same
        /// recorder, not just the mainframe.
        /// </summary>
        bool IPWChannel.IsLogicalCombinationWith(IPWChannel other)
        {
            if (other is GHSPowerChannel ghs)
            {
                return ghs?.Recorder == this.Recorder;
            }

            else if (other is GHSDigitalTorqueChannel ghst)
            {
                return ghst?.Recorder == this.Recorder;
            }

            else if (other is GHSDigitalSpeedChannel ghss)
            {
                return ghss?.Recorder == this.Recorder;
            }

            return false;
        }

        /// <summary>
        /// No integer capability is reported as supported, whatever the required value.
        /// </summary>
        bool IPWChannel.SupportsCapability(PWCapsInt capability, int requiredValue)
        {
            return false;
        }

        /// <summary>
        /// Only the two span limits report true. The filter capabilities break out of the switch
        /// and fall through to false, like any unlisted capability.
        /// </summary>
        bool IPWChannel.SupportsCapability(PWCapsDouble capability, double requiredValue)
        {
            switch (capability)
            {
                case PWCapsDouble.PWCD_ChannelSpanUpperLimit:
                case PWCapsDouble.PWCD_ChannelSpanLowerLimit:
                    return true;

                case PWCapsDouble.PWCD_AnalogFilterHighPass:
                case PWCapsDouble.PWCD_AnalogFilterLowPass:
                case PWCapsDouble.PWCD_DigitalFilterHighPass:
                case PWCapsDouble.PWCD_DigitalFilterLowPass:
                    break;
            }

            return false;
        }

        /// <summary>
        /// The requiredValue argument is not consulted; each capability has a fixed answer.
        /// </summary>
        bool IPWChannel.SupportsCapability(PWCapsBool capability, bool requiredValue)
        {
            switch (capability)
            {
                case PWCapsBool.PWCD_ChannelSpanVariable:
                    return true;

                case PWCapsBool.PWCB_ChannelZeroable:
                    return true;

                case PWCapsBool.PWCB_ChannelZeroMultimpleTimes:
                    return false;

                case PWCapsBool.CanSimultaneousSampling:
                    // The analog inputs of a GHS recorder are sampled together.
                    return true;

                case PWCapsBool.PWCB_ChannelProtectSpikes:
                    // A null recorder gives a null int?, which never equals 210, so the result is
                    // false without a recorder.
                    return ((int?)this.Recorder?.RecorderPartNumberEnum == 210);
            }

            return false;
        }

        #endregion

        #region IPWChannel2
        IPWHardwareProvider IPWChannel.Provider
        {
            get { return this._provider; }
        }

        bool IPWChannel.InUse
        {
            get { return this.InUse; }
        }

        string IPWChannel.MainframeName
        {
            get { return this.Recorder?.MainFrame?.Name; }
        }

        ILO.Engine.Interfaces.ICtrlChannelGroup IPWChannel.ChannelGroup
        {
            get { return this.Recorder; }
        }

        /// <summary>
        /// Null when there is no channel. Callers use ?. on it throughout.
        /// </summary>
        internal CtrlRecorder Recorder
        {
            get { return this._channel?.Recorder; }
        }

        protected ILO.Engine.CtrlChannel Channel
        {
            get { return this._channel; }
        }

        /// <summary>
        /// The setter writes to the hardware only when the value differs, so assigning the current
        /// value sends nothing to the channel.
        /// </summary>
        protected bool AutoRangeEnabled
        {
            get
            {
                if (this._channel == null)
                    return false;

                return this._channel.AutoRangeEnabled;
            }
            set
            {
                if (this._channel != null)
                {
                    if (this._channel.AutoRangeEnabled != value)
                        this._channel.AutoRangeEnabled = value;
                }
            }
        }

        /// <summary>
        /// NaN means "no value" and is ignored by the setter.
        /// </summary>
        public double Span
        {
            get
            {
                if (this._channel == null)
                    return double.NaN;

                return this._channel.Span;
            }

            protected set
            {
                if (double.IsNaN(value))
                    return;

                if (this._channel != null)
                {
                    // The tolerance is 0.1% of the lowest span. For example, with a lowest span of
                    // 0.2 the delta is 0.0002, so a current span of 10 and a requested 10.0001
                    // count as equal and nothing is written. A lowest span of 0 makes the delta 0,
                    // and DoubleCompare then falls back to its relative default.
                    if (!DoubleCompare(this._channel.Span, value, this._lowestSpan * 0.001))
                        this._channel.Span = value;
                }
            }
        }

        protected bool Invert
        {
            get
            {
                if (this._channel == null)
                    return false;

                return this._channel.SignalInvert;
            }

            set
            {
                if (this._channel != null)
                {
                    if (this._channel.SignalInvert != value)
                        this._channel.SignalInvert = value;
                }
            }
        }

        /// <summary>
        /// True only when the invert setting's usage is read-write or write-only. A read-only
        /// usage, any other usage, or no channel gives false.
        /// </summary>
        protected bool InvertPossible
        {
            get
            {
                if (_channel == null) return false;
                Capabilities capa;
                _channel.GetCapabilities(CtrlChannelCapabilities.CCC_InputRangeInvert, out capa);
                if (capa.SettingUsage == CtrlSettingUsage.CSU_ReadWrite || capa.SettingUsage == CtrlSettingUsage.CSU_WriteOnly) return true;
                return false;
            }
        }

        /// <summary>
        /// The width of the ADC range. For example, a range from -10 to 10 gives 20. NaN without a
        /// channel.
        /// </summary>
        public double AmplifierSpan
        {
            get
            {
                if (_channel == null)
                    return double.NaN;

                return _channel.RangeADCTo - _channel.RangeADCFrom;
            }
        }

        /// <summary>
        /// A zero delta becomes 1e-5 × |d1|. For d1 = 50 that is 0.0005. If d1 is also 0, the delta
        /// becomes the absolute 1e-5. The method returns true when FloatCompare reports the values
        /// equal within delta.
        /// </summary>
        internal static bool DoubleCompare(double d1, double d2, double delta = 0.0)
        {
            if (delta == 0)
                delta = 0.00001 * Math.Abs(d1);

            if (delta == 0)
                delta = 0.00001;

            return (FloatCompare.Compare(d1, d2, delta) == 0);
        }

        #region Span
        protected IReadOnlyList<double> AvailableSpans
        {
            get { return this._availableSpans; }
        }
        #endregion

        #region Sensor

        /// <summary>
        /// Holds the resolved unique sensor name, not the "_eDrive" clone name.
        /// AreSettingsDifferent and UndoZero derive from or look up by this value.
        /// </summary>
        string _sensorName = string.Empty;
        protected string Sensor
        {
            get { return _sensorName; }
            set
            {
                // An ordinal compare: assigning the current name does nothing and raises no
                // notification.
                if (string.Compare(_sensorName, value) == 0)
                    return;

                this.SetSensor(value);
                this.NotifyPropertyChanged("Sensor");
            }
        }

        /// <summary>
        /// Releases the old sensor's reference to this channel first. A non-null name without the
        /// splitter is treated as a short name and replaced by the unique name of the first
        /// matching sensor. If no sensor matches, the name is kept as given.
        /// </summary>
        private void SetSensor(string sensorName)
        {
            ClearSensor();
            if (sensorName?.Contains(string.Format("{0}", SensorManager.SENSORNAMEPARTSPLITTER)) == false)
            {
                SensorManager sensorManager = SensorManager.Instance;
                // ..... shortsensorname , modifie for iso case (sensorname instead of shortsensorname)
                ISensor sensor = GetSensorByShortName(sensorManager, _channel, sensorName) as Sensor;
                if (sensor != null)
                {
                    sensorName = sensor.UniqueName;
                }
            }
            {
                _sensorName = sensorName;
            }


            // An empty name goes through SetChannel with the channel's current name, units and
            // color. AreSettingsDifferent then reports a difference if the channel still uses the
            // spreadsheet sensor source, and the channel is reset. A non-empty name goes to
            // SetSensorAtChannel.
            if (string.IsNullOrEmpty(_sensorName))
            {
                this.SetChannel(_channel, _channel.Enabled, _channel.Name, _channel.ScalingUnits, ColorTranslator.FromOle((int)_channel.PrimaryColor), _sensorName);
            }
            else
            {
                SetSensorAtChannel(this._channel, this._sensorName, _channel.ScalingUnits);
            }
        }

        /// <summary>
        /// Removes this channel as a settings target from the sensor named by _sensorName. The name
        /// itself is left unchanged; SetSensor overwrites it afterwards.
        /// </summary>
        private void ClearSensor()
        {
            var sensorManager = SensorManager.Instance;

            if (sensorManager != null && !string.IsNullOrEmpty(_sensorName))
            {
                (sensorManager.GetSensorByUniqueName(_sensorName) as Sensor)?.RemoveSettingsTargetReference(this.Channel);
            }
        }


        /// <summary>
        /// The sensor list is derived from the sensor-name capability of the hardware channel by
        /// the shared helper.
        /// </summary>
        protected IReadOnlyList<Tuple<string, string>> GetAvailableSensors(PWChannelType channelType, PWSensorRequirementType sensorRequirement)
        {
            ILO.Engine.Capabilities capa;
            _channel.GetCapabilities(CtrlChannelCapabilities.CCC_SensorSettingName, out capa);
            return GHSChannelHelper.GetAvailableSensors(capa, channelType, sensorRequirement);
        }

        #endregion

        #region Available spans

        /// <summary>
        /// The list and both bounds come from the span capability. For list-type capabilities, a
        /// current span that lies inside the bounds but is missing from the list is inserted and
        /// the list is re-sorted. For example, the list {1, 10, 100} with bounds 1..100 and a
        /// current span of 5 becomes {1, 5, 10, 100}. A current span outside the bounds is not
        /// added.
        /// </summary>
        private void GetAvailableSpans(bool fireEvents)
        {
            ILO.Engine.Capabilities capa;
            _channel.GetCapabilities(CtrlChannelCapabilities.CCC_InputRangeSpan, out capa);
            this._availableSpans = GHSChannelHelper.GetAvailableValuesFromCapabilities(capa);
            this._highestSpan = (double)capa.UpperBound;
            this._lowestSpan = (double)capa.LowerBound;

            if (capa.EntryType == CtrlEntryType.CET_NumericOneOf || capa.EntryType == CtrlEntryType.CET_ClosedList || capa.EntryType == CtrlEntryType.CET_OpenList)
            {
                var currentValue = _channel.Span;

                // Contains uses exact double equality, so a current value that differs only by
                // rounding is still added as its own entry.
                if( (!this._availableSpans.Contains(currentValue)
                    && (currentValue >= _lowestSpan && currentValue <= _highestSpan) ))
                {
                    this._availableSpans.Add(currentValue);
                    this._availableSpans.Sort();
                }
            }

             if (fireEvents)
            {
                NotifyPropertyChanged("AvailableSpans");
                NotifyPropertyChanged("HighestSpan");
                NotifyPropertyChanged("LowestSpan");
            }
        }
        #endregion

        #region Filter frequency

        /// <summary>
        /// The getter reports the actual frequency the hardware runs at. NaN means there is no
        /// channel.
        /// </summary>
        private double FilterFrequency
        {
            get
            {
                if (this._channel == null)
                    return double.NaN;

                return this._channel.ActualFilterFrequency;
            }

            set
            {
                if (double.IsNaN(value))
                    return;

                if (this._channel != null)
                {
                    // A new value is written only if it matches an available frequency within
                    // FloatCompare's default tolerance. A value outside the cached list is dropped
                    // without any error.
                    if (this._channel.ActualFilterFrequency != value)
                    {
                        if (this._availableFrequencies?.Any(item => FloatCompare.Compare(item, value) == 0) == true)
                        {
                            this._channel.ActualFilterFrequency = value;
                        }
                    }
                }
            }
        }

        private IReadOnlyList<double> AvailableFilterFrequencies
        {
            get { return this._availableFrequencies; }
        }

        /// <summary>
        /// Always builds a new list and always notifies, even when the list is empty. Only the
        /// numeric-one-of, closed-list and open-list capability types contribute entries, and only
        /// when both the value array and the enabled array are present.
        /// </summary>
        private void GetAvailableFilterFrequencies()
        {
            ILO.Engine.Capabilities capa;
            _channel.GetCapabilities(ILO.Engine.CtrlChannelCapabilities.CCC_ScFilterSettingFrequency, out capa);
            this._availableFrequencies = new List<double>();

            if (capa.EntryType == CtrlEntryType.CET_NumericOneOf || capa.EntryType == CtrlEntryType.CET_ClosedList || capa.EntryType == CtrlEntryType.CET_OpenList)
            {
                if (capa.ValueListItems != null && capa.ValueListItemsEnabled != null)
                {
                    // The array's own bounds are used, so arrays whose lower bound is not zero are
                    // walked correctly. The enabled array is read at the same index, which assumes
                    // both arrays share the same bounds.
                    int lower = capa.ValueListItems.GetLowerBound(0);
                    int upper = capa.ValueListItems.GetUpperBound(0);

                    for (int index = lower; index <= upper; ++index)
                    {
                        double value = double.NaN;

                        if (capa.SettingsType == CtrlSettingType.CST_Integer)
                        {
                            int val = (int)capa.ValueListItems.GetValue(index);
                            value = val;
                        }

                        if (capa.SettingsType == CtrlSettingType.CST_Double)
                        {
                            value = (double)capa.ValueListItems.GetValue(index);
                        }

                        CtrlEntryEnabled enabled = (CtrlEntryEnabled)capa.ValueListItemsEnabled.GetValue(index);
                        // Disabled entries and duplicates are skipped, so each frequency appears
                        // at most once, in capability order.
                        if (enabled != CtrlEntryEnabled.CEE_Disabled)
                        {
                            if (!this._availableFrequencies.Contains(value))
                                this._availableFrequencies.Add(value);
                        }
                    }
                }
            }

            NotifyPropertyChanged("AvailableFilterFrequencies");
        }
        #endregion

        #region Filter type

        /// <summary>
        /// The getter maps the hardware type through ConvertToPWFilterType. A missing channel gives
        /// PWFT_NotSet.
        /// </summary>
        private PWFilterTypes FilterType
        {
            get { return ConvertToPWFilterType(this._channel?.FilterType); }

            set
            {
                if (this._channel != null)
                {
                    // The comparison is made after conversion. For example, setting Bessel while
                    // the hardware runs Butterworth writes nothing, because both map to Bessel.
                    // After a real change the frequency list is re-read from the capability.
                    if (ConvertToPWFilterType(this._channel.FilterType) != value)
                    {
                        this._channel.FilterType = this.ConvertToGHSFilterType(value);
                        this.GetAvailableFilterFrequencies();
                    }
                }
            }
        }

        /// <summary>
        /// PWFT_NotSet and any unlisted value map to the Bessel hardware type.
        /// </summary>
        private CtrlChannelFilterType ConvertToGHSFilterType(PWFilterTypes value)
        {
            switch (value)
            {
                case PWFilterTypes.PWFT_AntiAlias:
                    return CtrlChannelFilterType.CCFT_AntiAlias;
                case PWFilterTypes.PWFT_Custom:
                    return CtrlChannelFilterType.CCFT_Custom;

                case PWFilterTypes.PWFT_NotSet:
                default:
                    return CtrlChannelFilterType.CCFT_Bessel;
            }
        }

        /// <summary>
        /// Several hardware types collapse onto one value, so a round trip is not the identity.
        /// Linear reads as AntiAlias and would be written back as CCFT_AntiAlias; Butterworth and
        /// Chebyshev read as Bessel. Any other hardware type gives PWFT_NotSet.
        /// </summary>
        private PWFilterTypes ConvertToPWFilterType(CtrlChannelFilterType? filterType)
        {
            if (filterType == null)
                return PWFilterTypes.PWFT_NotSet;

            switch (filterType)
            {
                case CtrlChannelFilterType.CCFT_AntiAlias:
                case CtrlChannelFilterType.CCFT_Linear:
                    return PWFilterTypes.PWFT_AntiAlias;

                case CtrlChannelFilterType.CCFT_Bessel:
                case CtrlChannelFilterType.CCFT_Butterworth:
                case CtrlChannelFilterType.CCFT_Chebyshev:
                    return PWFilterTypes.PWFT_Bessel;

                case CtrlChannelFilterType.CCFT_Custom:
                    return PWFilterTypes.PWFT_Custom;
            }

            return PWFilterTypes.PWFT_NotSet;
        }

        private IReadOnlyList<PWFilterTypes> AvailableFilterTypes
        {
            get { return this._availableFilterTypes; }
        }

        /// <summary>
        /// Hardware types are converted before de-duplication, so Bessel, Butterworth and Chebyshev
        /// together yield a single Bessel entry. Disabled entries are skipped, and the list is
        /// rebuilt and notified on every call.
        /// </summary>
        private void GetAvailableFilterFilterTypes()
        {
            ILO.Engine.Capabilities capa;
            _channel.GetCapabilities(ILO.Engine.CtrlChannelCapabilities.CCC_ScFilterSettingTypes, out capa);
            this._availableFilterTypes = new List<PWFilterTypes>();

            if (capa.EntryType == CtrlEntryType.CET_NumericOneOf || capa.EntryType == CtrlEntryType.CET_ClosedList || capa.EntryType == CtrlEntryType.CET_OpenList)
            {
                if (capa.ValueListItems != null && capa.ValueListItemsEnabled != null)
                {
                    int lower = capa.ValueListItems.GetLowerBound(0);
                    int upper = capa.ValueListItems.GetUpperBound(0);

                    for (int index = lower; index <= upper; ++index)
                    {
                        CtrlChannelFilterType value = (CtrlChannelFilterType)capa.ValueListItems.GetValue(index);
                        CtrlEntryEnabled enabled = (CtrlEntryEnabled)capa.ValueListItemsEnabled.GetValue(index);

                        if (enabled != CtrlEntryEnabled.CEE_Disabled)
                        {
                            var pwValue = ConvertToPWFilterType(value);

                            if (!this._availableFilterTypes.Contains(pwValue))
                            {
                                // Bessel is left out while the setup's optional formulas include
                                // the custom filter. Because of the continue, a later
                                // Bessel-mapped entry is also skipped.
                                if (pwValue == PWFilterTypes.PWFT_Bessel)
                                {
                                    if (_setup?.OptionalFormulas?.Contains(PWOptionalFormulas.PWOF_CustomFilter) == true)
                                        continue;
                                }

                                this._availableFilterTypes.Add(pwValue);
                            }
                        }
                    }
                }
            }

            NotifyPropertyChanged("AvailableFilterTypes");
        }
        #endregion

        #region IPWChannel
        IReadOnlyList<Tuple<string, string>> IPWChannel.GetAvailableSensors(PWChannelType channelType, PWSensorRequirementType sensorRequirement)
        {
            return GetAvailableSensors(channelType, sensorRequirement);
        }

        string IPWChannel.Sensor
        {
            get { return Sensor; }
        }

        string IPWChannel.Units
        {
            get { return this._channel?.ScalingUnits; }
        }

        PWFilterTypes IPWChannel.FilterType
        {
            get { return FilterType; }
            set { FilterType = value; }
        }

        double IPWChannel.FilterFrequency
        {
            get { return FilterFrequency; }
            set { FilterFrequency = value; }
        }

        IReadOnlyList<PWFilterTypes> IPWChannel.AvailableFilterTypes
        {
            get { return AvailableFilterTypes; }
        }

        IReadOnlyList<double> IPWChannel.AvailableFilterFrequencies
        {
            get { return AvailableFilterFrequencies; }
        }

        /// <summary>
        /// The span bounds come straight from the capability's lower and upper bounds as read by
        /// GetAvailableSpans.
        /// </summary>
        double IPWChannel.HighestSpan
        {
            get { return this._highestSpan; }
        }

        double IPWChannel.LowestSpan
        {
            get { return this._lowestSpan; }
        }

        string IPWChannel.RecorderType
        {
            get { return this.Recorder?.RecorderPartNumber; }
        }

        /// <summary>
        /// Returns -1 when there is no channel, otherwise the hardware index.
        /// </summary>
        int IPWChannel.Index
        {
            get
            {
                if (this._channel == null)
                    return -1;

                return this._channel.Index;
            }
        }

        string IPWChannel.CompanionChannelName
        {
            get { return this._channel.CompanionChannelName; }
        }

        string IPWChannel.ChannelType { get { return _channel.ChannelType; } }
        #endregion

        #endregion

        #region IWPFormulaInput

        /// <summary>
        /// Both expressions are source names taken from the hardware channel: the real-time formula
        /// source and the data source used for post-processing.
        /// </summary>
        string IPWFormulaInput.RealTimeExpression
        {
            get { return this._channel?.RealTimeFormulaSourceName; }
        }

        string IPWFormulaInput.PostProcessingExpression
        {
            get { return this._channel?.DataSourceName; }
        }


        /// <summary>
        /// A plain stored value. Nothing here passes it to the hardware.
        /// </summary>
        PWSignalType IPWFormulaInput.SignalType
        {
            get; set;
        }
        #endregion


        #region IGHSItem

        ILO.Engine.CtrlMainFrame IGHSItem.Mainframe { get { return Recorder?.MainFrame; } }

        CtrlRecorder IGHSItem.Recorder { get { return this.Recorder; } }

        /// <summary>
        /// Names are read once and cached in _strDataSources. The cache is cleared only when a name
        /// change arrives in OnCommonSettingsChanged. Matching is an exact, case-sensitive list
        /// lookup. With no channel, an empty list is cached and false is returned.
        /// </summary>
        bool IGHSItem.ContainsDatasource(string poolEntryPath)
        {
            if (_strDataSources == null)
            {
                _strDataSources = GetList(_channel?.DataSourceNames as Array);
            }

            return _strDataSources.Contains(poolEntryPath);
        }


        List<string> _strDataSources = null;
        /// <summary>
        /// Copies the array between its own lower and upper bound. An entry that is not a string is
        /// added as null. A null array yields an empty list.
        /// </summary>
        private List<string> GetList(Array datasourceName)
        {
            List<string> names = new List<string>();

            if (datasourceName == null)
            {
                return names;
            }

            for (int index = datasourceName.GetLowerBound(0); index <= datasourceName.GetUpperBound(0); ++index)
            {
                string name = datasourceName.GetValue(index) as string;
                names.Add(name);
            }
            return names;
        }

        #endregion


        /// <summary>
        /// Returns early when AreSettingsDifferent finds nothing to change. Otherwise the span and
        /// auto-range state are saved before SetDefaultSettings resets them. The channel is
        /// disabled during the reset and the trigger mode is forced to automatic.
        /// </summary>
        protected void SetChannel(ILO.Engine.CtrlChannel channel, bool enabled, string name, string units, Color color, string sensorName)
        {
            if (channel == null)
                return;

            if (!AreSettingsDifferent(channel, enabled, name, units, color, sensorName))
                return;

            var span = channel.Span;
            var autorange = channel.AutoRangeEnabled;

            channel.Enabled = false;
            channel.SetDefaultSettings();
            channel.TriggerMode = CtrlChannelTriggerMode.CTM_Automatic;

            // A disabled target stays disabled after the reset. The saved span and auto-range
            // state are not restored on this path.
            if (!enabled)
            {
                channel.Enabled = false;
                return;
            }

            // Enabled is always in the mask. Name is added only when a name is given, and
            // PrimaryColor only when the color is non-empty. The color is forced opaque and
            // converted to an OLE value before it is written.
            CtrlChannelSettingItem mask = CtrlChannelSettingItem.CSI_Enabled;

            if (!string.IsNullOrEmpty(name))
                mask |= CtrlChannelSettingItem.CSI_Name;

            uint iRGBValue = 0;
            if (!color.IsEmpty)
            {
                mask |= CtrlChannelSettingItem.CSI_PrimaryColor;
                iRGBValue = (uint)ColorTranslator.ToOle(Color.FromArgb(255, color));
            }

            channel.SetSignalConditionerCommonSettings(mask, CtrlChannelSignalConditionerMode.CSCM_Normal, enabled, name, iRGBValue, 0, string.Empty, string.Empty, string.Empty, string.Empty);

            if (!string.IsNullOrEmpty(units))
            {
                channel.ScalingUnits = units;
            }

            if (!string.IsNullOrEmpty(sensorName))
            {
                SetSensor(sensorName);
            }

            // With a setup, the saved span is clipped against the setup's channels of the same
            // channel type before it is written back. Without a setup, it is restored unchanged.
            if (_setup != null)
            {
                var chType = this._setup.ConfigSetupInfo.GetChannelType(this);
                var channels = this._setup.ConfigSetupInfo.GetChannels(chType);
                span = ChannelHelper.ClipSpanToAvailble(span, channels);
                
            }

            channel.Span = span;
            channel.AutoRangeEnabled = autorange;
        }

        /// <summary>
        /// Asks the manager for the unique names that match the short name for this target. The
        /// first non-blank name that resolves to a Sensor is returned. Returns null when the
        /// manager, the target or every match is missing.
        /// </summary>
        internal static ISensor GetSensorByShortName(SensorManager sensorManager, PerceptionCommon.ISensorSettingsTarget sensorSettingsTarget, string shortSensorName)
        {
            if (sensorManager == null)
            {
                return null;
            }

            if (sensorSettingsTarget == null)
            {
                return null;
            }

            sensorManager.GetSupportedSensorNamesForShortName(sensorSettingsTarget, shortSensorName, out Array suportedSensorsNames);
            if (suportedSensorsNames != null)
            {
                foreach (string suportedSensorName in suportedSensorsNames)
                {
                    if (!string.IsNullOrWhiteSpace(suportedSensorName))
                    {
                        ISensor suportedSensor = sensorManager.GetSensorByUniqueName(suportedSensorName) as Sensor;

                        if (suportedSensor != null)
                        {
                            return suportedSensor;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Resolves the source sensor by its unique name and falls back to a short-name lookup when
        /// the name has no splitter. If no source sensor is found, no clone is made and the
        /// channel's sensor settings are left as they were.
        /// </summary>
        private static void SetSensorAtChannel(ILO.Engine.CtrlChannel channel, string sensorName, string units)
        {
            if (channel == null)
                return;

            var sensorManger = SensorManager.Instance;
            var sensor = sensorManger?.GetSensorByUniqueName(sensorName) as Sensor;

            if (sensor == null)
            {
                // ..... shortsensorname , modifie for iso case (sensorname instead of shortsensorname)
                if (sensorName?.Contains(string.Format("{0}", SensorManager.SENSORNAMEPARTSPLITTER)) == false)
                {
                    sensor = GetSensorByShortName(sensorManger, channel, sensorName) as Sensor;
                }
            }

            // For example, sensor "S1" on a channel named "U1" gives the clone name
            // "S1_U1_eDrive". AreSettingsDifferent builds the same name, so the two must stay in
            // step.
            var eMDriveSensorname = sensorName + "_" + channel.Name + "_eDrive";
            var sets7 = CtrlChannelSensorDataSource.CSDS_Spreadsheet;

            var eMDriveSensor = sensorManger?.GetSensorByUniqueName(eMDriveSensorname) as Sensor;
            // An existing clone is reused as it is; only a missing clone is created. The new clone
            // is renamed, converted to base scaling units, given the channel's units, and has its
            // type-detection and voltage-limit settings set to null. The source sensor then gets
            // this channel as a settings target.
            if (eMDriveSensor == null)
            {
                try
                {
                    SensorManager.Instance.BeginBulkChanges();

                    if (sensor != null)
                        eMDriveSensor = sensor.CloneEx(false) as Sensor;

                    if (eMDriveSensor != null)
                    {
                        SensorManager.CheckSensorAllowed(sensor);
                        sensorName = eMDriveSensorname;
                        eMDriveSensor.Name = sensorName;
                        
                        eMDriveSensor.ConvertSensorSettingsToBaseScalingUnitsSensorSettings();
                        eMDriveSensor.SetSetting(SensorSettingType.SST_Unit, units);
                        eMDriveSensor.SetSetting(SensorSettingType.SST_DetectSupportedSensorTypes, null);
                        eMDriveSensor.SetSetting(SensorSettingType.SST_VoltageUpper, null);
                        eMDriveSensor.SetSetting(SensorSettingType.SST_VoltageLower, null);
                        // Any exception inside this block is swallowed. EndBulkChanges in finally
                        // still runs, and the channel keeps its settings if AddSensor failed.
                        sensorManger.AddSensor(eMDriveSensor);
                        sensor.AddSettingsTargetReference(channel);
                    }
                }

                catch { eMDriveSensor = null; }
                finally
                {
                    SensorManager.Instance.EndBulkChanges();
                }
            }
            else
            {
                sensorName = eMDriveSensorname;
            }


            // Points the channel at the clone by name, with the spreadsheet data source, no TEDS
            // and linearization off. Only the data-source and name bits are in the mask.
            if (eMDriveSensor != null)
            {
                channel.SetSensorSettings(
                    CtrlChannelSensorSettingItem.CSSI_DataSource | CtrlChannelSensorSettingItem.CSSI_Name,  // no need to reset sensor settings, use sensor settings of sensor like unit..
                    sensorName,
                    CtrlChannelSensorType.CST_OnlyChannelSensor,
                    sets7,
                    false,
                    false,
                    CtrlChannelLinearizationType.CLT_Off,
                    null,
                    CtrlSensorStatus.CSS_OK);
            }
            
        }

        /// <summary>
        /// Returns true on the first mismatch in enabled state, trigger mode, name, units, a given
        /// color, or sensor. An empty color is not compared.
        /// </summary>
        private static bool AreSettingsDifferent(ILO.Engine.CtrlChannel channel, bool enabled, string name, string units, Color color, string sensorName)
        {
            if (channel == null)
                return true;

            if (channel.Enabled != enabled)
                return true;
            if (channel.TriggerMode != CtrlChannelTriggerMode.CTM_Automatic)
                return true;

            if (channel.Name != name)
                return true;

            if (channel.ScalingUnits != units)
                return true;

            if (!color.IsEmpty)
            {
                uint colorValue = (uint)ColorTranslator.ToOle(Color.FromArgb(255, color));
                if (channel.PrimaryColor != colorValue)
                    return true;
            }

            // An empty desired sensor counts as different while the channel still uses the
            // spreadsheet source. A non-empty one counts as equal only if the channel's sensor
            // name is the derived clone name, for example "S1_U1_eDrive".
            if (string.IsNullOrEmpty(sensorName))
            {
                if (channel.SensorDataSource == CtrlChannelSensorDataSource.CSDS_Spreadsheet)
                    return true;
            }
            else
            {
                string sensorname = sensorName + "_" + channel.Name + "_eDrive";
                if (string.Compare(channel.SensorName, sensorname) != 0)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// In the base class a channel is in use exactly when a setup is assigned. Subclasses may
        /// widen this.
        /// </summary>
        protected virtual bool InUse
        {
            get { return this._setup != null; }
        }


        /// <summary>
        /// Both members forward to the explicit IPWChannel implementations, so the zero interface
        /// reports the physical name and the unique sensor name.
        /// </summary>
        string IPWZeroChannel.Name => ((IPWChannel)this)?.Name;

        string IPWZeroChannel.Sensor => ((IPWChannel)this)?.Sensor;

        /// <summary>
        /// Returns the first non-empty data source name that ends in "Mean", or an empty string. An
        /// empty string is also returned when there is no channel or when the acquisition system
        /// factory returns null.
        /// </summary>
        string IPWZeroChannel.DataSourceName
        {
            get
            {
                // The field is read once into a local, so the null check and the later calls use
                // the same instance.
                var _channel = this._channel;
                if (_channel == null)
                {
                    return string.Empty;
                }

                List<string> names = new List<string>();
                var gHSAcqusitionSytem = CtrlAcquisitionSystemFactory.Create();

                if (gHSAcqusitionSytem == null)
                {
                    return string.Empty;
                }

                Array array = _channel.DataSourceNames;

                if (array != null)
                {
                    for (int index = array.GetLowerBound(0); index <= array.GetUpperBound(0); ++index)
                    {
                        object str = array.GetValue(index);
                        if (str != null)
                        {
                            var datSourceName = str.ToString();
                            if (!string.IsNullOrEmpty(datSourceName))
                            {
                                if (datSourceName.EndsWith("Mean"))
                                {
                                    return datSourceName;
                                }
                            }
                        }
                    }
                }

                return string.Empty;
            }

        }

        /// <summary>
        /// Forwards to the hardware zero. It does nothing without a channel.
        /// </summary>
        void IPWZeroChannel.Zero()
        {
            var _channel = this._channel;
            if (_channel == null)
            {
                return;
            }

            _channel.Zero();
        }

        /// <summary>
        /// After the hardware undo, a channel on the spreadsheet source gets its input range
        /// rewritten from the voltage limits of the sensor named by _sensorName. That is the source
        /// sensor, not the clone. The range is written only when both limits are stored as doubles,
        /// using the upper-value mask bit.
        /// </summary>
        void IPWZeroChannel.UndoZero()
        {
            var _channel = this._channel;
            if (_channel == null)
            {
                return;
            }

            _channel.UndoZero();

            if (_channel.SensorDataSource == CtrlChannelSensorDataSource.CSDS_Spreadsheet)
            {
                var sensorManager = SensorManager.Instance;
                if (sensorManager != null)
                {
                    Sensor sensor = sensorManager.GetSensorByUniqueName(this._sensorName) as Sensor;

                    if (sensor != null)
                    {
                        object upperVoltage = null;
                        sensor.GetSetting(SensorSettingType.SST_VoltageUpper, out upperVoltage);
                        object lowerVoltage = null;
                        sensor.GetSetting(SensorSettingType.SST_VoltageLower, out lowerVoltage);

                        if (upperVoltage is double && lowerVoltage is double)
                        {
                            _channel.SetSignalConditionerInputRangeSettings(CtrlInputRangeSettingItem.IRSI_UpperValue, (double)upperVoltage, (double)lowerVoltage,
                                 double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, false, false, double.NaN, false);
                        }
                    }
                }
            }
        }
    }
}
