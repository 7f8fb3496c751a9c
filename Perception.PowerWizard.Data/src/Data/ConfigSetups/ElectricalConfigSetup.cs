/*
 * Keeps one set of range, auto-range and filter settings for all voltage channels and all current
 * channels of a setup, and pushes those settings to the channel objects. Each setting is held as a
 * requested value, which is what the user or a restored file asked for, and an applied value,
 * which is the request clipped to what every channel of that type supports. The Set methods store
 * the request, clip it, write it to each channel and notify only when a channel differed. Channel
 * PropertyChanged events come back through the voltage and current handlers, which either re-apply
 * the request or adopt the hardware value; ignore flags drop the span events this class causes
 * itself. Settings persist through ISerializable and through the string dictionary of GetConfig
 * and SetConfig, and changes to preferences and optional formulas arrive as further events.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Perception.Common;
using Perception.Common.ExtensionMethods;
using Perception.Core.Property;
using Perception.Core.Serialization;
using Perception.PowerWizard.Data.Properties;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.ConfigSetups
{
    /// <summary>
    /// Manages the user-defined parameters for setting up the hardware in preparation for an electrical measurement method.
    /// </summary>
    [Serializable]
    class ElectricalConfigSetup : ConfigSetup, IPWElectricalConfigSetup, System.Runtime.Serialization.ISerializable
    {
        #region Fields

        /// <summary>
        /// Cached intersection of the filter frequencies offered by every voltage channel; the next
        /// field does the same for current channels. It stays null until first read and is then
        /// replaced only by an AvailableFilterFrequencies event.
        /// </summary>
        List<double> _voltageFilterFrequencies;
        List<double> _currentFilterFrequencies;

        /// <summary>
        /// Requested is what was last asked for, and Actual is what was applied after clipping to
        /// the spans all channels share. The constructor pushes these starting values to the
        /// hardware.
        /// </summary>
        double _voltageSpan_Requested = 1000.0;
        double _voltageSpan_Actual = 1000.0;

        double _currentSpan_Requested = 20.0;
        double _currentSpan_Actual = 20.0;

        bool _voltageFilterEnabled;
        bool _currentFilterEnabled;

        /// <summary>
        /// NaN means no frequency has been requested or applied yet, and the property getters then
        /// read it from the first channel.
        /// </summary>
        double _voltageFilterFrequency_Requested = double.NaN;
        double _currentFilterFrequency_Requested = double.NaN;
        double _voltageFilterFrequency_Actual = double.NaN;
        double _currentFilterFrequency_Actual = double.NaN;

        /// <summary>
        /// Null means the state is not yet known. The getters fill it from the first channel, and
        /// the SetAutoRangeEnabled methods treat null as nothing to apply.
        /// </summary>
        bool? _autoRange_Requested_Voltage;
        bool? _autoRange_Requested_Current;
        /// <summary>
        /// Cached result of GetFilterCanBeDisabled, null until first computed.
        /// </summary>
        bool? _filtersCanBeDisabled;

        /// <summary>
        /// Keys under which the settings are stored in serialized data. Renaming one means existing
        /// data no longer supplies that setting.
        /// </summary>
        const string serAutoRangeEnabledVoltage = "ElectricalConfigSetup.AutoRangeEnabledVolt";
        const string serAutoRangeEnabledCurrent = "ElectricalConfigSetup.AutoRangeEnabledCurrent";
        const string serVoltageSpan = "ElectricalConfigSetup.VoltageSpan";
        const string serCurrentSpan = "ElectricalConfigSetup.CurrentSpan";
        const string serVoltageFilterFrequency = "ElectricalConfigSetup.VoltageFilterFrequency";
        const string serCurrentFilterFrequency = "ElectricalConfigSetup.CurrentFilterFrequency";
        const string serVoltageFilterEnabled = "ElectricalConfigSetup.VoltageFilterEnabled";
        const string serCurrentFilterEnabled = "ElectricalConfigSetup.CurrentFilterEnabled";

        /// <summary>
        /// Raised while SetVoltageSpan or SetCurrentSpan writes spans to the channels, so the
        /// resulting channel events do not re-enter the handlers.
        /// </summary>
        bool _ignoreVoltageChannelEvents;
        bool _ignoreCurrentChannelEvents;

        /// <summary>
        /// Sensor names, one per hardware channel, rebuilt by UpdateVoltageSensors and
        /// UpdateCurrentSensors; null until first built.
        /// </summary>
        IReadOnlyList<string> _voltageSensors;
        IReadOnlyList<string> _currentSensors;

        /// <summary>
        /// True when the optional formulas include harmonics. It makes an enabled filter use the
        /// Harmonics type rather than Normal.
        /// </summary>
        bool _harmonicsEnabled;

        /// <summary>
        /// The exact channel objects that were subscribed to. UnhookChannels detaches from these
        /// instances even if ConfigSetupInfo later returns different ones.
        /// </summary>
        List<IPWChannel> _hookedVoltageChannels = new List<IPWChannel>();
        List<IPWChannel> _hookedCurrentChannels = new List<IPWChannel>();

        #endregion

        #region Constructors

        /// <summary>
        /// Pushes the default spans to the channels before HookChannels subscribes, so those writes
        /// do not reach this class's handlers. It then registers for preference changes, which
        /// DisposeInternal undoes.
        /// </summary>
        public ElectricalConfigSetup(ConfigSetupInfo configSetupInfo, IPWHardwareProvider hardwareProvider, IPWMeasurementMethod measurementMethod) : base(configSetupInfo, hardwareProvider, measurementMethod)
        {
            SetVoltageSpan(_voltageSpan_Requested);
            SetCurrentSpan(_currentSpan_Requested);

            HookChannels();

            Preferences.Instance.HookPropertyChanged(OnPreferencesPropertyChanged);
        }

        /// <summary>
        /// Restores the requested values and applies each one through its setter, so the channels
        /// match the restored state. Each GetValue call passes the field's current value as its
        /// second argument, except the auto-range reads, which pass false. Filter frequencies are
        /// applied before the enabled flags, the same order ReApplyHardwareChannels uses.
        /// </summary>
        internal ElectricalConfigSetup(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
            _voltageSpan_Requested = info.GetValue(serVoltageSpan, _voltageSpan_Requested);
            SetVoltageSpan(_voltageSpan_Requested);
            _currentSpan_Requested = info.GetValue(serCurrentSpan, _currentSpan_Requested);
            SetCurrentSpan(_currentSpan_Requested);

            _autoRange_Requested_Voltage = info.GetValue(serAutoRangeEnabledVoltage, false);
            SetAutoRangeEnabledVoltage(_autoRange_Requested_Voltage);
            _autoRange_Requested_Current = info.GetValue(serAutoRangeEnabledCurrent, false);
            SetAutoRangeEnabledCurrent(_autoRange_Requested_Current);

            _voltageFilterFrequency_Requested = info.GetValue(serVoltageFilterFrequency, _voltageFilterFrequency_Requested);
            SetVoltageFilterFrequency(_voltageFilterFrequency_Requested);
            _currentFilterFrequency_Requested = info.GetValue(serCurrentFilterFrequency, _currentFilterFrequency_Requested);
            SetCurrentFilterFrequency(_currentFilterFrequency_Requested);

            _voltageFilterEnabled = info.GetValue(serVoltageFilterEnabled, _voltageFilterEnabled);
            SetVoltageFilterEnabled(_voltageFilterEnabled);
            _currentFilterEnabled = info.GetValue(serCurrentFilterEnabled, _currentFilterEnabled);
            SetCurrentFilterEnabled(_currentFilterEnabled);

            Preferences.Instance.HookPropertyChanged(OnPreferencesPropertyChanged);
        }

        #endregion

        #region ISerializable

        /// <summary>
        /// Writes the entries kept by GetObjectData, then this type's own keys. Spans are saved as
        /// the applied values, while filter frequencies are saved as the requested ones. An
        /// auto-range key is written only once its nullable has a value, so a setup whose
        /// auto-range was never read or set stores none.
        /// </summary>
        void System.Runtime.Serialization.ISerializable.GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            GetObjectData(info, context);

            info.AddValue(serVoltageSpan, _voltageSpan_Actual);
            info.AddValue(serCurrentSpan, _currentSpan_Actual);

            if (_autoRange_Requested_Current.HasValue)
            {
                info.AddValue(serAutoRangeEnabledCurrent, _autoRange_Requested_Current.Value);
            }

            if (_autoRange_Requested_Voltage.HasValue)
            {
                info.AddValue(serAutoRangeEnabledVoltage, _autoRange_Requested_Voltage.Value);
            }

            info.AddValue(serVoltageFilterFrequency, _voltageFilterFrequency_Requested);
            info.AddValue(serCurrentFilterFrequency, _currentFilterFrequency_Requested);

            info.AddValue(serVoltageFilterEnabled, _voltageFilterEnabled);
            info.AddValue(serCurrentFilterEnabled, _currentFilterEnabled);
        }

        #endregion

        #region ConfigSetup Overrides

        /// <summary>
        /// When disposing, detaches from every hooked channel and from Preferences before the base
        /// cleanup runs.
        /// </summary>
        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                UnhookChannels();

                Perception.Core.Property.PropertyChanged.UnhookPropertyChanged<Preferences>(Preferences.Instance, OnPreferencesPropertyChanged);
            }

            base.DisposeInternal(disposing);
        }

        /// <summary>
        /// Unhooks first so that repeated calls do not stack subscriptions. Each channel gets this
        /// setup as its Setup, is subscribed, and is recorded for later unhooking. Each hook of a
        /// channel that implements INotifyPropertyChanged also rebuilds the sensor list and raises
        /// that list's notification.
        /// </summary>
        protected override void HookChannels()
        {
            UnhookChannels();

            if (ConfigSetupInfo != null)
            {
                IReadOnlyList<IPWChannel> channels = ConfigSetupInfo.GetChannels(PWChannelType.Current);
                foreach (IPWChannel channel in channels)
                {
                    channel.Setup = this;
                    HookCurrentChannel(channel);
                }
                _hookedCurrentChannels.AddRange(channels);

                channels = ConfigSetupInfo.GetChannels(PWChannelType.Voltage);
                foreach (IPWChannel channel in channels)
                {
                    channel.Setup = this;
                    HookVoltageChannel(channel);
                }
                _hookedVoltageChannels.AddRange(channels);
            }
        }

        /// <summary>
        /// Detaches from the recorded channels rather than from those ConfigSetupInfo returns now,
        /// then empties both lists. Nothing happens while ConfigSetupInfo is null.
        /// </summary>
        protected override void UnhookChannels()
        {
            if (ConfigSetupInfo != null)
            {
                foreach (IPWChannel channel in _hookedCurrentChannels)
                {
                    UnhookCurrentChannel(channel);
                }
                _hookedCurrentChannels.Clear();

                foreach (IPWChannel channel in _hookedVoltageChannels)
                {
                    UnhookVoltageChannel(channel);
                }
                _hookedVoltageChannels.Clear();
            }
        }

        /// <summary>
        /// A channel that does not implement INotifyPropertyChanged is neither subscribed nor
        /// triggers a sensor refresh.
        /// </summary>
        void HookCurrentChannel(IPWChannel channel)
        {
            var inpc = channel as INotifyPropertyChanged;
            if (inpc != null)
            {
                inpc.PropertyChanged += OnCurrentChannelPropertyChanged;
                UpdateCurrentSensors();
            }
        }

        void UnhookCurrentChannel(IPWChannel channel)
        {
            var inpc = channel as INotifyPropertyChanged;
            if (inpc != null)
            {
                inpc.PropertyChanged -= OnCurrentChannelPropertyChanged;
            }
        }

        void HookVoltageChannel(IPWChannel channel)
        {
            var inpc = channel as INotifyPropertyChanged;
            if (inpc != null)
            {
                inpc.PropertyChanged += OnVoltageChannelPropertyChanged;
                UpdateVoltageSensors();
            }
        }

        void UnhookVoltageChannel(IPWChannel channel)
        {
            var inpc = channel as INotifyPropertyChanged;
            if (inpc != null)
            {
                inpc.PropertyChanged -= OnVoltageChannelPropertyChanged;
            }
        }

        /// <summary>
        /// Keeps the current channels in line with the requested settings when a channel reports a
        /// change. Events are dropped while SetCurrentSpan is writing spans, and when the sender is
        /// not an IPWCurrentChannel.
        /// </summary>
        void OnCurrentChannelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_ignoreCurrentChannelEvents)
            {
                return;
            }

            var channel = sender as IPWCurrentChannel;
            if (channel == null)
            {
                return;
            }

            switch (e.PropertyName)
            {
                // Re-applies the stored request, so a channel that switched on its own is set back
                // to match. A null request leaves the channel alone.
                case "AutoRangeEnabled":
                    SetAutoRangeEnabledCurrent(_autoRange_Requested_Current);
                    break;
                // With auto-range on, the hardware span wins: it is read from the first channel
                // and becomes both the request and the applied value. Otherwise the request is
                // written back over the change.
                case "Span":
                    if (_autoRange_Requested_Current.HasValue && _autoRange_Requested_Current.Value)
                    {
                        _currentSpan_Actual = _currentSpan_Requested = GetCurrentSpan();
                        NotifyPropertyChanged(nameof(IPWElectricalConfigSetup.CurrentSpan));
                    }
                    else
                    {
                        SetCurrentSpan(_currentSpan_Requested);
                    }
                    break;
                // A new span list can make the old applied span invalid, so the request is clipped
                // again against the new overlap.
                case "AvailableSpans":
                    SetCurrentSpan(_currentSpan_Requested);
                    break;
                case "AvailableFilterTypes":
                    UpdateFilterCanBeDisabled();
                    break;
                // A frequency change on one channel is overridden by the stored request, and the
                // filter type is re-applied as well.
                case "FilterFrequency":
                    SetCurrentFilterFrequency(_currentFilterFrequency_Requested);
                    SetCurrentFilterEnabled(_currentFilterEnabled);
                    break;
                // Recomputes the shared frequency list and acts only when it differs, for example
                // from {1000, 10000} to {1000}; a request of 10000 is then clipped again against
                // the new list. The can-be-disabled cache is refreshed here without a
                // notification, unlike in UpdateFilterCanBeDisabled.
                case "AvailableFilterFrequencies":
                    List<double> oldFrequencies = _currentFilterFrequencies; 
                    _currentFilterFrequencies = GetSupportedCurrentFilterFrequencies();
                    if (Changed(oldFrequencies, _currentFilterFrequencies))
                    {
                        NotifyPropertyChanged(nameof(AvailableCurrentFilterFrequencies));
                        SetCurrentFilterFrequency(_currentFilterFrequency_Requested);
                        SetCurrentFilterEnabled(_currentFilterEnabled);
                        _filtersCanBeDisabled = GetFilterCanBeDisabled();
                    }
                    break;
                // A new sensor rebuilds the sensor list and sets a span derived from the sensor
                // ranges.
                case "Sensor":
                    UpdateCurrentSensors();
                    SetCurrentSpanBasedOnSensor();
                    break;
            }
        }

        /// <summary>
        /// Compares two frequency lists element by element in order. Null on either side counts as
        /// changed, so the first event after the cache was empty always notifies. Order matters:
        /// {100, 1000} against {1000, 100} counts as changed.
        /// </summary>
        bool Changed(List<double> oldFrequencies, List<double> newFrequencies)
        {
            if (oldFrequencies == null || newFrequencies == null)
                return true;

            if (oldFrequencies.Count != newFrequencies.Count)
                return true;

            for(int i = 0; i < oldFrequencies.Count; i++)
            {
                if(oldFrequencies[i] != newFrequencies[i])
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Voltage counterpart of the current handler, using _ignoreVoltageChannelEvents and
        /// IPWVoltageChannel.
        /// </summary>
        void OnVoltageChannelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_ignoreVoltageChannelEvents)
            {
                return;
            }

            var channel = sender as IPWVoltageChannel;
            if (channel == null)
            {
                return;
            }

            switch (e.PropertyName)
            {
                case "AutoRangeEnabled":
                    SetAutoRangeEnabledVoltage(_autoRange_Requested_Voltage);
                    break;
                case "Span":
                    // An auto-ranged span is adopted from the first voltage channel, which is NaN
                    // when there is none. Otherwise the requested span is forced back.
                    if (_autoRange_Requested_Voltage.HasValue && _autoRange_Requested_Voltage.Value)
                    {
                        _voltageSpan_Actual = _voltageSpan_Requested = GetVoltageSpan();
                        NotifyPropertyChanged(nameof(IPWElectricalConfigSetup.VoltageSpan));
                    }
                    else
                    {
                        SetVoltageSpan(_voltageSpan_Requested);
                    }
                    break;
                case "AvailableSpans":
                    SetVoltageSpan(_voltageSpan_Requested);
                    break;
                case "AvailableFilterTypes":
                    UpdateFilterCanBeDisabled();
                    break;
                case "FilterFrequency":
                    SetVoltageFilterFrequency(_voltageFilterFrequency_Requested);
                    SetVoltageFilterEnabled(_voltageFilterEnabled);
                    break;
                case "AvailableFilterFrequencies":
                    List<double> oldFrequencies = _voltageFilterFrequencies;
                    _voltageFilterFrequencies = GetSupportedVoltageFilterFrequencies();
                    if (Changed(oldFrequencies, _voltageFilterFrequencies))
                    {
                        NotifyPropertyChanged(nameof(AvailableVoltageFilterFrequencies));
                        SetVoltageFilterFrequency(_voltageFilterFrequency_Requested);
                        SetVoltageFilterEnabled(_voltageFilterEnabled);
                        _filtersCanBeDisabled = GetFilterCanBeDisabled();
                    }

                    break;
                case "Sensor":
                    UpdateVoltageSensors();
                    SetVoltageSpanBasedOnSensor();
                    break;
            }
        }

        /// <summary>
        /// Reacts to two Preferences properties and ignores all others.
        /// </summary>
        void OnPreferencesPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(Preferences.UseVoltageTransducers):
                    // When not using transducers, set the sensors to empty strings.
                    if (!Preferences.Instance.UseVoltageTransducers)
                    {
                        // Each cleared Sensor can raise a Sensor event on its channel, which
                        // rebuilds the sensor list and span through the voltage handler.
                        IReadOnlyList<IPWChannel> voltages = ConfigSetupInfo?.GetChannels(PWChannelType.Voltage);
                        if (voltages != null && voltages.Count > 0)
                        {
                            foreach (IPWVoltageChannel voltage in voltages)
                            {
                                voltage.Sensor = String.Empty;
                            }
                        }
                    }
                    break;
                case nameof(Preferences.UseIndependentFilters):
                    // Turning independent filters off makes the voltage filter copy the current
                    // filter. Going through the interface properties applies both values to the
                    // channels and notifies. Turning the option on changes nothing here.
                    if (!Preferences.Instance.UseIndependentFilters)
                    {
                        IPWElectricalConfigSetup config = this;
                        config.VoltageFilterEnabled = config.CurrentFilterEnabled;
                        config.VoltageFilterFrequency = config.CurrentFilterFrequency;
                    }
                    break;
            }
        }

        #endregion

        #region IPWElectricalConfigSetup

        /// <summary>
        /// Computed lazily and then cached. Later values arrive through UpdateFilterCanBeDisabled
        /// or the AvailableFilterFrequencies branches of the channel handlers.
        /// </summary>
        bool IPWElectricalConfigSetup.FilterCanBeDisabled
        {
            get
            {
                if (_filtersCanBeDisabled.HasValue)
                {
                    return _filtersCanBeDisabled.Value;
                }
                else
                {
                    _filtersCanBeDisabled = GetFilterCanBeDisabled();
                    return _filtersCanBeDisabled.Value;
                }
            }
        }

        /// <summary>
        /// True only when at least one channel exists and every voltage and current channel offers
        /// the Disabled filter type. The first channel without it returns false at once. With no
        /// ConfigSetupInfo or no channels the result is false.
        /// </summary>
        bool GetFilterCanBeDisabled()
        {
            if (ConfigSetupInfo == null)
            {
                return false;
            }

            IReadOnlyList<IPWChannel> voltages = ConfigSetupInfo.GetChannels(PWChannelType.Voltage);
            if (voltages.Count > 0)
            {
                foreach (IPWVoltageChannel voltage in voltages)
                {
                    IReadOnlyList<PWFilterTypes> filters = voltage.AvailableFilterTypes;
                    if (!filters.Contains(PWFilterTypes.Disabled))
                    {
                        return false;
                    }
                }
            }

            IReadOnlyList<IPWChannel> currents = ConfigSetupInfo.GetChannels(PWChannelType.Current);
            if (currents.Count > 0)
            {
                foreach (IPWCurrentChannel current in currents)
                {
                    IReadOnlyList<PWFilterTypes> filters = current.AvailableFilterTypes;
                    if (!filters.Contains(PWFilterTypes.Disabled))
                    {
                        return false;
                    }
                }
            }

            return (currents.Count + voltages.Count) > 0;
        }

        /// <summary>
        /// The getter fills a null request from the first voltage channel. While no voltage channel
        /// exists it returns false and tries again on the next read.
        /// </summary>
        bool IPWElectricalConfigSetup.AutoRangeEnabled_Voltage
        {
            get
            {
                if (!_autoRange_Requested_Voltage.HasValue)
                {
                    _autoRange_Requested_Voltage = GetAutoRangeEnabledVoltage();
                }
                return _autoRange_Requested_Voltage.HasValue && _autoRange_Requested_Voltage.Value;
            }
            set
            {
                SetAutoRangeEnabledVoltage(value);
            }
        }

        /// <summary>
        /// Same lazy rule as the voltage auto-range, using the first current channel.
        /// </summary>
        bool IPWElectricalConfigSetup.AutoRangeEnabled_Current
        {
            get
            {
                if (!_autoRange_Requested_Current.HasValue)
                {
                    _autoRange_Requested_Current = GetAutoRangeEnabledCurrent();
                }
                return _autoRange_Requested_Current.HasValue && _autoRange_Requested_Current.Value;
            }
            set
            {
                SetAutoRangeEnabledCurrent(value);
            }
        }

        /// <summary>
        /// Reads the hardware only when both stored values are NaN. That can happen after an
        /// auto-range span event stored the NaN GetVoltageSpan returns when there is no voltage
        /// channel. Otherwise it returns the applied span.
        /// </summary>
        double IPWElectricalConfigSetup.VoltageSpan
        {
            get
            {
                if(double.IsNaN(_voltageSpan_Actual) && double.IsNaN(_voltageSpan_Requested))
                {
                    _voltageSpan_Actual = GetVoltageSpan();
                    _voltageSpan_Requested = _voltageSpan_Actual;
                }
                return _voltageSpan_Actual;
            }
            set
            {
                SetVoltageSpan(value);
            }
        }

        /// <summary>
        /// Stores a non-null request and writes it to every current channel whose value differs.
        /// The notification fires only if at least one channel was changed. A null value returns
        /// before anything is stored, so callers can pass the nullable field straight through.
        /// </summary>
        void SetAutoRangeEnabledCurrent(bool? value)
        {
            if(!value.HasValue)
            {
                return;
            }

            _autoRange_Requested_Current = value;

            bool changed = false;

            if (ConfigSetupInfo != null)
            {
                IReadOnlyList<IPWChannel> currents = ConfigSetupInfo.GetChannels(PWChannelType.Current);

                if (currents.Count > 0)
                {
                    foreach (IPWCurrentChannel current in currents)
                    {
                        if (current.AutoRangeEnabled != _autoRange_Requested_Current)
                        {
                            changed = true;
                            current.AutoRangeEnabled = _autoRange_Requested_Current.Value;
                        }
                    }
                }
            }

            if (changed)
            {
                NotifyPropertyChanged(nameof(IPWElectricalConfigSetup.AutoRangeEnabled_Current));
            }
        }

        /// <summary>
        /// Voltage counterpart of SetAutoRangeEnabledCurrent, with the same rules.
        /// </summary>
        void SetAutoRangeEnabledVoltage(bool? value)
        {
            if(!value.HasValue)
            {
                return;
            }

            _autoRange_Requested_Voltage = value;

            bool changed = false;

            if (ConfigSetupInfo != null)
            {
                IReadOnlyList<IPWChannel> voltages = ConfigSetupInfo.GetChannels(PWChannelType.Voltage);

                if (voltages.Count > 0)
                {
                    foreach (IPWVoltageChannel voltage in voltages)
                    {
                        if (voltage.AutoRangeEnabled != _autoRange_Requested_Voltage)
                        {
                            changed = true;
                            voltage.AutoRangeEnabled = _autoRange_Requested_Voltage.Value;
                        }                       
                    }
                }
            }

            if (changed)
            {
                NotifyPropertyChanged(nameof(IPWElectricalConfigSetup.AutoRangeEnabled_Voltage));
            }
        }

        /// <summary>
        /// NaN is ignored entirely, so a NaN from an empty getter never overwrites a request.
        /// Otherwise the request is stored even when it cannot be applied: with no ConfigSetupInfo,
        /// no voltage channels or no shared span list, Actual keeps its previous value and nothing
        /// is notified. When it can be applied, Actual becomes ClipToListValue of the request over
        /// the spans all voltage channels share, and only channels holding a different span are
        /// written.
        /// </summary>
        void SetVoltageSpan(double value)
        {
            if (double.IsNaN(value))
            {
                return;
            }

            bool changed = false;

            _voltageSpan_Requested = value;

            if (ConfigSetupInfo != null)
            {
                var voltages = ConfigSetupInfo.GetChannels(PWChannelType.Voltage);

                if (voltages.Count <= 0)
                {
                    return;
                }

                IReadOnlyList<double> spans = ChannelHelper.GetOverlappingVoltageSpans(voltages);
                if (spans == null || spans.Count <= 0)
                {
                    return;
                }
                _voltageSpan_Actual = ChannelHelper.ClipToListValue(_voltageSpan_Requested, spans);

                // Set around the writes so each channel's Span event is dropped instead of
                // re-applying the request in the middle of the loop.
                _ignoreVoltageChannelEvents = true;
                foreach (IPWVoltageChannel voltage in voltages)
                {
                    if (voltage.Span != _voltageSpan_Actual)
                    {
                        changed = true;
                        voltage.Span = _voltageSpan_Actual;
                    }
                }
                _ignoreVoltageChannelEvents = false;
            }

            if (changed)
            {
                NotifyPropertyChanged(nameof(IPWElectricalConfigSetup.VoltageSpan));
            }
        }

        /// <summary>
        /// Same lazy rule as VoltageSpan, for current channels.
        /// </summary>
        double IPWElectricalConfigSetup.CurrentSpan
        {
            get
            {
                if (double.IsNaN(_currentSpan_Actual) && double.IsNaN(_currentSpan_Requested))
                {
                    _currentSpan_Actual = GetCurrentSpan();
                    _currentSpan_Requested = _currentSpan_Actual;
                }
                return _currentSpan_Actual;
            }
            set
            {
                SetCurrentSpan(value);
            }
        }

        /// <summary>
        /// Current counterpart of SetVoltageSpan. The request is kept, clipped against the spans
        /// all current channels share, and written only where different, with current-channel
        /// events ignored during the writes.
        /// </summary>
        void SetCurrentSpan(double value)
        {
            if (double.IsNaN(value))
            {
                return;
            }

            bool changed = false;

            _currentSpan_Requested = value;

            if (ConfigSetupInfo != null)
            {
                var currents = ConfigSetupInfo.GetChannels(PWChannelType.Current);

                if (currents.Count <= 0)
                {
                    return;
                }

                IReadOnlyList<double> spans = ChannelHelper.GetOverlappingCurrentSpans(currents);
                if (spans == null || spans.Count <= 0)
                {
                    return;
                }
                _currentSpan_Actual = ChannelHelper.ClipToListValue(_currentSpan_Requested, spans);

                _ignoreCurrentChannelEvents = true;
                foreach (IPWCurrentChannel current in currents)
                {
                    if (current.Span != _currentSpan_Actual)
                    {
                        changed = true;
                        current.Span = _currentSpan_Actual;
                    }
                }
                _ignoreCurrentChannelEvents = false;
            }

            if (changed)
            {
                NotifyPropertyChanged(nameof(IPWElectricalConfigSetup.CurrentSpan));
            }
        }

        bool IPWElectricalConfigSetup.VoltageFilterEnabled
        {
            get
            {
                return IsVoltageFilterEnabled();
            }
            set
            {
                SetVoltageFilterEnabled(value);
            }
        }

        /// <summary>
        /// The stored flag counts only while the first voltage channel's filter type is not
        /// Disabled. A channel that turned its filter off therefore reads as disabled even if the
        /// flag is set.
        /// </summary>
        bool IsVoltageFilterEnabled()
        {
            bool enabled = _voltageFilterEnabled;

            PWFilterTypes type = GetVoltageFilterType();
            if (type == PWFilterTypes.Disabled)
            {
                enabled = false;
            }

            return enabled;
        }

        /// <summary>
        /// Maps the flag to a filter type: false gives Disabled, and true gives Harmonics when
        /// harmonics formulas are active and Normal otherwise. Every voltage channel is written,
        /// but the change check looks only at the first channel's previous type.
        /// </summary>
        void SetVoltageFilterEnabled(bool value)
        {
            _voltageFilterEnabled = value;

            PWFilterTypes filterType = PWFilterTypes.Disabled;

            if (value)
            {
                if (_harmonicsEnabled)
                {
                    filterType = PWFilterTypes.Harmonics;
                }
                else
                {
                    filterType = PWFilterTypes.Normal;
                }
            }

            bool changed = false;

            if (ConfigSetupInfo != null)
            {
                var channels = ConfigSetupInfo.GetChannels(PWChannelType.Voltage);

                changed = (channels.Count > 0 && channels[0].FilterType != filterType);

                foreach (IPWVoltageChannel channel in channels)
                {
                    channel.FilterType = filterType;
                }
            }

            if (changed)
            {
                NotifyPropertyChanged(nameof(IPWElectricalConfigSetup.VoltageFilterEnabled));
            }
        }

        /// <summary>
        /// Reads the first channel only when the request and the applied value are both NaN, as
        /// they are until the first set. Once a request exists, the applied value is returned, and
        /// it stays NaN until a set reaches at least one channel.
        /// </summary>
        double IPWElectricalConfigSetup.VoltageFilterFrequency
        {
            get
            {
                if(double.IsNaN(_voltageFilterFrequency_Actual) && double.IsNaN(_voltageFilterFrequency_Requested))
                {
                    _voltageFilterFrequency_Actual = GetVoltageFilterFrequency();
                    _voltageFilterFrequency_Requested = _voltageFilterFrequency_Actual;
                }
                return _voltageFilterFrequency_Actual;
            }
            set
            {
                SetVoltageFilterFrequency(value);
            }
        }

        /// <summary>
        /// Keeps the request and clips it against AvailableVoltageFilterFrequencies, the
        /// frequencies every voltage channel supports. With no voltage channels only the request is
        /// stored. No ignore flag is raised here, so a FilterFrequency event from a written channel
        /// can re-enter through the voltage handler and apply the same request again.
        /// </summary>
        void SetVoltageFilterFrequency(double value)
        {
            if (double.IsNaN(value))
            {
                return;
            }

            bool changed = false;

            _voltageFilterFrequency_Requested = value;

            if (ConfigSetupInfo != null)
            {
                var voltages = ConfigSetupInfo.GetChannels(PWChannelType.Voltage);
                if(voltages.Count <= 0)
                {
                    return;
                }

                _voltageFilterFrequency_Actual = ChannelHelper.ClipToListValue(_voltageFilterFrequency_Requested, AvailableVoltageFilterFrequencies);

                foreach (IPWVoltageChannel voltage in voltages)
                {
                    if (voltage.FilterFrequency != _voltageFilterFrequency_Actual)
                    {
                        changed = true;
                        voltage.FilterFrequency = _voltageFilterFrequency_Actual;
                    }
                }
            }

            if (changed)
            {
                NotifyPropertyChanged(nameof(IPWElectricalConfigSetup.VoltageFilterFrequency));
            }
        }

        bool IPWElectricalConfigSetup.CurrentFilterEnabled
        {
            get
            {
                return IsCurrentFilterEnabled();
            }
            set
            {
                SetCurrentFilterEnabled(value);
            }
        }

        /// <summary>
        /// Same rule as IsVoltageFilterEnabled, using the first current channel.
        /// </summary>
        bool IsCurrentFilterEnabled()
        {
            bool enabled = _currentFilterEnabled;

            PWFilterTypes type = GetCurrentFilterType();
            if (type == PWFilterTypes.Disabled)
            {
                enabled = false;
            }

            return enabled;
        }

        /// <summary>
        /// Current counterpart of SetVoltageFilterEnabled. Here too, the change check looks only at
        /// the first channel.
        /// </summary>
        void SetCurrentFilterEnabled(bool value)
        {
            _currentFilterEnabled = value;

            PWFilterTypes filterType = PWFilterTypes.Disabled;

            if (value)
            {
                if (_harmonicsEnabled)
                {
                    filterType = PWFilterTypes.Harmonics;
                }
                else
                {
                    filterType = PWFilterTypes.Normal;
                }
            }

            bool changed = false;

            if (ConfigSetupInfo != null)
            {
                var channels = ConfigSetupInfo.GetChannels(PWChannelType.Current);
                changed = (channels.Count > 0 && channels[0].FilterType != filterType);

                foreach (IPWCurrentChannel channel in channels)
                {
                    channel.FilterType = filterType;
                }
            }

            if (changed)
            {
                NotifyPropertyChanged(nameof(IPWElectricalConfigSetup.CurrentFilterEnabled));
            }
        }

        /// <summary>
        /// Same lazy rule as VoltageFilterFrequency, using the first current channel.
        /// </summary>
        double IPWElectricalConfigSetup.CurrentFilterFrequency
        {
            get
            {
                if(double.IsNaN(_currentFilterFrequency_Actual) && double.IsNaN(_currentFilterFrequency_Requested))
                {
                    _currentFilterFrequency_Actual = GetCurrentFilterFrequency();
                    _currentFilterFrequency_Requested = _currentFilterFrequency_Actual;
                }
                return _currentFilterFrequency_Actual;
            }
            set
            {
                SetCurrentFilterFrequency(value);
            }
        }

        /// <summary>
        /// Current counterpart of SetVoltageFilterFrequency, clipped against the frequencies every
        /// current channel supports.
        /// </summary>
        void SetCurrentFilterFrequency(double value)
        {
            if (double.IsNaN(value))
            {
                return;
            }

            bool changed = false;

            _currentFilterFrequency_Requested = value;

            if (ConfigSetupInfo != null)
            {
                var currents = ConfigSetupInfo.GetChannels(PWChannelType.Current);
                if(currents.Count <= 0)
                {
                    return;
                }

                _currentFilterFrequency_Actual = ChannelHelper.ClipToListValue(_currentFilterFrequency_Requested, AvailableCurrentFilterFrequencies);

                foreach (IPWCurrentChannel current in currents)
                {
                    if (current.FilterFrequency != _currentFilterFrequency_Actual)
                    {
                        changed = true;
                        current.FilterFrequency = _currentFilterFrequency_Actual;
                    }
                }
            }

            if (changed)
            {
                NotifyPropertyChanged(nameof(IPWElectricalConfigSetup.CurrentFilterFrequency));
            }
        }

        /// <summary>
        /// Filled on first read and then kept until an AvailableFilterFrequencies event replaces
        /// it, so the frequency setters clip against this cached list.
        /// </summary>
        IReadOnlyList<double> AvailableVoltageFilterFrequencies
        {
            get 
            {
                if (_voltageFilterFrequencies == null)
                {
                    _voltageFilterFrequencies = GetSupportedVoltageFilterFrequencies();
                }
                return _voltageFilterFrequencies;
            }
        }
        IReadOnlyList<double> IPWElectricalConfigSetup.AvailableVoltageFilterFrequencies
        {
            get { return AvailableVoltageFilterFrequencies; }
        }

        /// <summary>
        /// Same caching rule as the voltage list, fed by current-channel events.
        /// </summary>
        IReadOnlyList<double> AvailableCurrentFilterFrequencies
        {
            get
            {
                if (_currentFilterFrequencies == null)
                {
                    _currentFilterFrequencies = GetSupportedCurrentFilterFrequencies();
                }
                return _currentFilterFrequencies;
            }
        }
        IReadOnlyList<double> IPWElectricalConfigSetup.AvailableCurrentFilterFrequencies
        {
            get { return AvailableCurrentFilterFrequencies; }
        }

        /// <summary>
        /// Built on first read, then kept up to date by channel hooks and Sensor events. It stays
        /// null while ConfigSetupInfo is null.
        /// </summary>
        IReadOnlyList<string> IPWElectricalConfigSetup.VoltageSensors
        {
            get
            {
                if (_voltageSensors == null)
                {
                    UpdateVoltageSensors();
                }
                return _voltageSensors;
            }
        }

        IReadOnlyList<string> IPWElectricalConfigSetup.CurrentSensors
        {
            get
            {
                if (_currentSensors == null)
                {
                    UpdateCurrentSensors();
                }
                return _currentSensors;
            }
        }

        /// <summary>
        /// Flattens the settings into string entries, creating the dictionary when it is null.
        /// Global keys take the IPWElectricalConfigSetup prefix. Per-channel keys start with the
        /// channel's UserName, so sensor and inversion are stored per channel name. Reading through
        /// the interface getters also fills any lazily loaded field.
        /// </summary>
        public override void GetConfig(ref Dictionary<string, string> config)
        {
            if (config == null)
            {
                config = new Dictionary<string, string>();
            }

            string pre = "IPWElectricalConfigSetup";
            var setup = this as IPWElectricalConfigSetup;
            config.SetValue(pre + ".AutoRangeEnabled_Voltage", setup.AutoRangeEnabled_Voltage);
            config.SetValue(pre + ".AutoRangeEnabled_Current", setup.AutoRangeEnabled_Current);
            config.SetValue(pre + ".VoltageSpan", setup.VoltageSpan);
            config.SetValue(pre + ".VoltageFilterEnabled", setup.VoltageFilterEnabled);
            config.SetValue(pre + ".VoltageFilterFrequency", setup.VoltageFilterFrequency);
            config.SetValue(pre + ".CurrentSpan", setup.CurrentSpan);
            config.SetValue(pre + ".CurrentFilterEnabled", setup.CurrentFilterEnabled);
            config.SetValue(pre + ".CurrentFilterFrequency", setup.CurrentFilterFrequency);

            // Null entries in the channel lists are skipped.
            IReadOnlyList<IPWChannel> ch = setup.GetChannels(PWChannelType.Voltage);
            foreach (IPWVoltageChannel channel in ch)
            {
                if (channel != null)
                {
                    config.SetValue(channel.UserName + ".Sensor", channel.Sensor);
                    config.SetValue(channel.UserName + ".InvertVoltage", channel.InvertVoltage);
                }
            }

            ch = setup.ConfigSetupInfo.GetChannels(PWChannelType.Current);
            foreach (IPWCurrentChannel channel in ch)
            {
                if (channel != null)
                {
                    config.SetValue(channel.UserName + ".Sensor", channel.Sensor);
                    config.SetValue(channel.UserName + ".InvertCurrent", channel.InvertCurrent);
                }
            }
        }

        /// <summary>
        /// Applies entries from the dictionary, each read passing the current value as its default.
        /// The dictionary must not be null because its Count is read first, and an empty one
        /// changes nothing. Auto-range is set before the spans, and every value goes through the
        /// interface setters, so clipping and channel writes happen as for user input.
        /// </summary>
        public override void SetConfig(ref Dictionary<string, string> config)
        {
            if (config.Count <= 0)
            {
                return;
            }

            string pre = "IPWElectricalConfigSetup";
            var setup = this as IPWElectricalConfigSetup;
            setup.AutoRangeEnabled_Voltage = config.GetBoolean(pre + ".AutoRangeEnabled_Voltage", setup.AutoRangeEnabled_Voltage);
            setup.AutoRangeEnabled_Current = config.GetBoolean(pre + ".AutoRangeEnabled_Current", setup.AutoRangeEnabled_Current);
            setup.VoltageSpan = config.GetDouble(pre + ".VoltageSpan", setup.VoltageSpan);
            setup.VoltageFilterEnabled = config.GetBoolean(pre + ".VoltageFilterEnabled", setup.VoltageFilterEnabled);
            setup.VoltageFilterFrequency = config.GetDouble(pre + ".VoltageFilterFrequency", setup.VoltageFilterFrequency);
            setup.CurrentSpan = config.GetDouble(pre + ".CurrentSpan", setup.CurrentSpan);
            setup.CurrentFilterEnabled = config.GetBoolean(pre + ".CurrentFilterEnabled", setup.CurrentFilterEnabled);
            setup.CurrentFilterFrequency = config.GetDouble(pre + ".CurrentFilterFrequency", setup.CurrentFilterFrequency);

            IReadOnlyList<IPWChannel> ch = setup.GetChannels(PWChannelType.Voltage);
            foreach (IPWVoltageChannel channel in ch)
            {
                if (channel != null)
                {
                    channel.Sensor = config.GetString(channel.UserName + ".Sensor", channel.Sensor);
                    channel.InvertVoltage = config.GetBoolean(channel.UserName + ".InvertVoltage", channel.InvertVoltage);
                }
            }

            ch = setup.ConfigSetupInfo.GetChannels(PWChannelType.Current);
            foreach (IPWCurrentChannel channel in ch)
            {
                if (channel != null)
                {
                    channel.Sensor = config.GetString(channel.UserName + ".Sensor", channel.Sensor);
                    channel.InvertCurrent = config.GetBoolean(channel.UserName + ".InvertCurrent", channel.InvertCurrent);
                }
            }
            this.RemoveHandledEntries(config);
        }

        #endregion

        #region Member Functions

        /// <summary>
        /// Returns the first voltage channel's auto-range state. It returns null when there is no
        /// ConfigSetupInfo or the first channel is not a voltage channel, and the getters treat
        /// null as still unknown.
        /// </summary>
        bool? GetAutoRangeEnabledVoltage()
        {
            if (ConfigSetupInfo == null)
                return null;

            IPWVoltageChannel voltageChannel = ConfigSetupInfo.GetFirstChannel(PWChannelType.Voltage) as IPWVoltageChannel;
            if (voltageChannel != null)
            {
                return voltageChannel.AutoRangeEnabled;
            }

            return null;
        }

        bool? GetAutoRangeEnabledCurrent()
        {
            if (ConfigSetupInfo == null)
                return null;

            IPWCurrentChannel currentChannel = ConfigSetupInfo.GetFirstChannel(PWChannelType.Current) as IPWCurrentChannel;
            if (currentChannel != null)
            {
                return currentChannel.AutoRangeEnabled;
            }

            return null;
        }

        /// <summary>
        /// The first channel stands for all voltage channels because the setters write the same
        /// span to each. NaN signals that there is no such channel.
        /// </summary>
        double GetVoltageSpan()
        {
            if (ConfigSetupInfo == null)
                return double.NaN;

            IPWVoltageChannel voltageChannel = ConfigSetupInfo.GetFirstChannel(PWChannelType.Voltage) as IPWVoltageChannel;
            if(voltageChannel == null)
                return double.NaN;

            return voltageChannel.Span;
        }

        double GetCurrentSpan()
        {
            if (ConfigSetupInfo == null)
                return double.NaN;

            IPWCurrentChannel currentChannel = ConfigSetupInfo.GetFirstChannel(PWChannelType.Current) as IPWCurrentChannel;
            if (currentChannel == null)
                return double.NaN;

            return currentChannel.Span;
        }

        /// <summary>
        /// Falls back to the enum default when there is no ConfigSetupInfo or no voltage channel.
        /// </summary>
        PWFilterTypes GetVoltageFilterType()
        {
            if (ConfigSetupInfo == null)
                return default(PWFilterTypes);

            IPWVoltageChannel voltageChannel = ConfigSetupInfo.GetFirstChannel(PWChannelType.Voltage) as IPWVoltageChannel;
            if (voltageChannel == null)
                return default(PWFilterTypes);

            return voltageChannel.FilterType;
        }

        PWFilterTypes GetCurrentFilterType()
        {
            if (ConfigSetupInfo == null)
                return default(PWFilterTypes);

            IPWCurrentChannel currentChannel = ConfigSetupInfo.GetFirstChannel(PWChannelType.Current) as IPWCurrentChannel;
            if (currentChannel == null)
                return default(PWFilterTypes);

            return currentChannel.FilterType;
        }

        /// <summary>
        /// NaN here is what lets the frequency getters keep retrying on later reads.
        /// </summary>
        double GetVoltageFilterFrequency()
        {
            if (ConfigSetupInfo == null)
                return double.NaN;

            IPWVoltageChannel voltageChannel = ConfigSetupInfo.GetFirstChannel(PWChannelType.Voltage) as IPWVoltageChannel;
            if (voltageChannel == null)
                return double.NaN;

            return voltageChannel.FilterFrequency;
        }

        double GetCurrentFilterFrequency()
        {
            if (ConfigSetupInfo == null)
                return double.NaN;

            IPWCurrentChannel currentChannel = ConfigSetupInfo.GetFirstChannel(PWChannelType.Current) as IPWCurrentChannel;
            if (currentChannel == null)
                return double.NaN;

            return currentChannel.FilterFrequency;
        }

        /// <summary>
        /// Returns an empty list when ConfigSetupInfo is null.
        /// </summary>
        List<double> GetSupportedVoltageFilterFrequencies()
        {
            if (ConfigSetupInfo != null)
            {
                IReadOnlyList<IPWChannel> voltages = ConfigSetupInfo.GetChannels(PWChannelType.Voltage);
                return GetAllSupportedFilterFrequencies(voltages);
            }
            return new List<double>();
        }

        List<double> GetSupportedCurrentFilterFrequencies()
        {
            if (ConfigSetupInfo != null)
            {
                IReadOnlyList<IPWChannel> currents = ConfigSetupInfo.GetChannels(PWChannelType.Current);
                return GetAllSupportedFilterFrequencies(currents);
            }
            return new List<double>();
        }

        /// <summary>
        /// Starts from the first channel's list and intersects it with each further channel's list,
        /// keeping the first list's order. For {100, 1000, 10000} and {1000, 10000, 20000} the
        /// result is {1000, 10000}. Intersect also drops duplicates, except with a single channel,
        /// whose list is copied as is; no channels gives an empty list.
        /// </summary>
        List<double> GetAllSupportedFilterFrequencies(IReadOnlyList<IPWChannel> channels)
        {
            List<double> frequencies = new List<double>();
            if (channels.Count <= 0)
            {
                return frequencies;
            }

            // Only return the filters that are supported by all the channels.
            frequencies.AddRange(channels[0].AvailableFilterFrequencies);
            for (int i = 1; i < channels.Count; i++)
            {
                List<double> tmp = new List<double>(channels[i].AvailableFilterFrequencies);
                frequencies = new List<double>(frequencies.Intersect(tmp));
            }

            return frequencies;
        }

        /// <summary>
        /// Pushes every stored request back to the channels: auto-range first, then spans, filter
        /// frequencies and filter types. It finishes with the can-be-disabled state and its
        /// notification. Null auto-range and NaN requests are skipped by their setters.
        /// </summary>
        protected override void ReApplyHardwareChannels()
        {
            SetAutoRangeEnabledCurrent(_autoRange_Requested_Current);
            SetAutoRangeEnabledVoltage(_autoRange_Requested_Voltage);

            SetVoltageSpan(_voltageSpan_Requested);
            SetCurrentSpan(_currentSpan_Requested);

            SetVoltageFilterFrequency(_voltageFilterFrequency_Requested);
            SetCurrentFilterFrequency(_currentFilterFrequency_Requested);

            SetVoltageFilterEnabled(_voltageFilterEnabled);
            SetCurrentFilterEnabled(_currentFilterEnabled);

            UpdateFilterCanBeDisabled();
        }

        /// <summary>
        /// Notifies only on a change. While the cache is still null, comparing it with a bool gives
        /// false, so the first call always stores the result and notifies.
        /// </summary>
        void UpdateFilterCanBeDisabled()
        {
            bool canbeDisabled = GetFilterCanBeDisabled();
            if (canbeDisabled == _filtersCanBeDisabled)
                return;
            _filtersCanBeDisabled = canbeDisabled;
            NotifyPropertyChanged(nameof(IPWElectricalConfigSetup.FilterCanBeDisabled));
        }

        /// <summary>
        /// Rebuilds the list from the hardware channels, one entry per channel, with an empty
        /// string for a null entry. It notifies each time ConfigSetupInfo exists, whether or not
        /// the names changed.
        /// </summary>
        void UpdateCurrentSensors()
        {
            bool changed = false;
            if (ConfigSetupInfo != null)
            {
                List<string> sensors = new List<string>();

                IReadOnlyList<IPWChannel> currents = ConfigSetupInfo.GetChannels(PWChannelType.Current, useHardwareChannels: true);
                foreach (IPWCurrentChannel current in currents)
                {
                    if (current != null)
                    {
                        sensors.Add(current.Sensor);
                    }
                    else
                    {
                        sensors.Add(String.Empty);
                    }
                }
                _currentSensors = sensors;
                changed = true;
            }

            if (changed)
            {
                NotifyPropertyChanged(nameof(IPWElectricalConfigSetup.CurrentSensors));
            }
        }

        /// <summary>
        /// Skipped while UpdatePerformanceManager reports an action in progress. Otherwise it asks
        /// GetRangesForSpan for the ranges of the current hardware channels with the unit list
        /// {"A"}, and takes |largest max| + |smallest min| as the new request. For example, maxs
        /// {10, 20} and mins {-20, -5} give 20 + 20 = 40, which SetCurrentSpan then clips to a span
        /// the channels share.
        /// </summary>
        void SetCurrentSpanBasedOnSensor()
        {
            if (UpdatePerformanceManager.CurrentAction != UpdatePerformanceManager.Action.None)
            {
                return;
            }
            if (ConfigSetupInfo == null)
                return;
            IReadOnlyList<IPWChannel> currents = ConfigSetupInfo.GetChannels(PWChannelType.Current,useHardwareChannels:true);
            if (currents.Count <= 0)
            {
                return;
            }
            List<string> units = new List<string>() { "A" };

            GetRangesForSpan(currents, units, out List<double> maxs, out List<double> mins);
            if(maxs.Count > 0 && mins.Count > 0)
            {
                _currentSpan_Requested = Math.Abs(maxs.Max()) + Math.Abs(mins.Min());
                SetCurrentSpan(_currentSpan_Requested);
            }
        }

        /// <summary>
        /// Voltage counterpart of UpdateCurrentSensors, with the same empty-string rule and an
        /// unconditional notification.
        /// </summary>
        void UpdateVoltageSensors()
        {
            bool changed = false;
            if (ConfigSetupInfo != null)
            {
                List<string> sensors = new List<string>();

                IReadOnlyList<IPWChannel> voltages = ConfigSetupInfo.GetChannels(PWChannelType.Voltage, useHardwareChannels: true);
                foreach (IPWVoltageChannel voltage in voltages)
                {
                    if (voltage != null)
                    {
                        sensors.Add(voltage.Sensor);
                    }
                    else
                    {
                        sensors.Add(String.Empty);
                    }
                }
                _voltageSensors = sensors;
                changed = true;
            }

            if (changed)
            {
                NotifyPropertyChanged(nameof(IPWElectricalConfigSetup.VoltageSensors));
            }
        }

        /// <summary>
        /// Voltage counterpart of SetCurrentSpanBasedOnSensor, using the unit list {"V"}. Maxs
        /// {600} and mins {-400} give 600 + 400 = 1000 before clipping.
        /// </summary>
        void SetVoltageSpanBasedOnSensor()
        {
            if (UpdatePerformanceManager.CurrentAction != UpdatePerformanceManager.Action.None)
            {
                return;
            }
            if (ConfigSetupInfo == null)
                return;
            IReadOnlyList<IPWChannel> voltages = ConfigSetupInfo.GetChannels(PWChannelType.Voltage, useHardwareChannels: true);
            if (voltages.Count <= 0)
            {
                return;
            }
            List<string> units = new List<string>() { "V" };

            GetRangesForSpan(voltages, units, out List<double> maxs, out List<double> mins);
            if (maxs.Count > 0 && mins.Count > 0)
            {
                _voltageSpan_Requested = Math.Abs(maxs.Max()) + Math.Abs(mins.Min());
                SetVoltageSpan(_voltageSpan_Requested);
            }
        }

        /// <summary>
        /// Builds a readable summary after the base text: spans with their auto-range state, the
        /// sensors of each channel type, then the filter frequency or the off text for each type.
        /// Reading through the interface getters can fill lazily loaded fields.
        /// </summary>
        public override string ToString()
        {
            string results = base.ToString();
            const string separator = "\t";
            string i1 = INDENT;
            IPWElectricalConfigSetup setup = this;

            results += Environment.NewLine;
            results += Environment.NewLine;
            results += Resources.IDS_SPAN + ":";
            results += Environment.NewLine;
            results += i1 + Resources.IDS_CURRENTS + ":" + separator + FormatSpan(setup.CurrentSpan, setup.AutoRangeEnabled_Current, "A");
            results += Environment.NewLine;
            results += i1 + Resources.IDS_VOLTAGES + ":" + separator + FormatSpan(setup.VoltageSpan, setup.AutoRangeEnabled_Voltage, "V");

            var currents = setup.GetChannels(PWChannelType.Current);
            if (currents != null)
            {
                results += Environment.NewLine;
                results += Environment.NewLine;
                results += Resources.IDS_CURRENT_TRANSDUCERS + ":";
                results = AddSensors(results, separator, currents);
            }

            var voltages = setup.GetChannels(PWChannelType.Voltage);
            if (voltages != null)
            {
                results += Environment.NewLine;
                results += Environment.NewLine;
                results += Resources.IDS_VOLTAGE_TRANSDUCERS + ":";
                results = AddSensors(results, separator, voltages);
            }

            // A disabled filter shows the off text rather than its frequency.
            string currentFilterFrequency = (setup.CurrentFilterEnabled ? Format(setup.CurrentFilterFrequency, "Hz") : Resources.IDS_OFF);
            string voltageFilterFrequency = (setup.VoltageFilterEnabled ? Format(setup.VoltageFilterFrequency, "Hz") : Resources.IDS_OFF);

            results += Environment.NewLine;
            results += Environment.NewLine;
            results += Resources.IDS_FILTER + ":";
            results += Environment.NewLine;
            results += i1 + Resources.IDS_CURRENTS + ":" + separator + currentFilterFrequency;
            results += Environment.NewLine;
            results += i1 + Resources.IDS_VOLTAGES + ":" + separator + voltageFilterFrequency;

            return results;
        }

        /// <summary>
        /// Refreshes the harmonics flag after the base class has taken the new method. No filter
        /// type is written to the channels here, so the new flag takes effect on the next
        /// enabled-flag write.
        /// </summary>
        internal override void SetMeasurementMethod(IPWMeasurementMethod measurementMethod)
        {
            base.SetMeasurementMethod(measurementMethod);

            _harmonicsEnabled = (_optionalFormulas?.Contains(PWOptionalFormulas.Harmonics) ?? false);
        }

        /// <summary>
        /// Acts only when harmonics membership flips. Switching harmonics on enables both filters
        /// with the Harmonics type and picks the highest frequency all channels of each type
        /// support, for example 10000 from {100, 1000, 10000}. An empty list yields NaN, which the
        /// setter ignores, leaving that frequency as it was. Switching harmonics off only updates
        /// the flag.
        /// </summary>
        protected override void OptionalFormulasCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            base.OptionalFormulasCollectionChanged(sender, e);

            bool harmonicsEnabled = (_optionalFormulas?.Contains(PWOptionalFormulas.Harmonics) ?? false);

            if (_harmonicsEnabled == harmonicsEnabled)
            {
                return;
            }

            _harmonicsEnabled = harmonicsEnabled;

            if (_harmonicsEnabled)
            {
                SetVoltageFilterEnabled(true);
                SetCurrentFilterEnabled(true);

                IReadOnlyList<double> voltageFilterFrequencies = GetSupportedVoltageFilterFrequencies();
                IReadOnlyList<double> currentFilterFrequencies = GetSupportedCurrentFilterFrequencies();

                SetVoltageFilterFrequency(voltageFilterFrequencies.Count > 0 ? voltageFilterFrequencies.Max() : double.NaN);
                SetCurrentFilterFrequency(currentFilterFrequencies.Count > 0 ? currentFilterFrequencies.Max() : double.NaN);
            }
        }

        #endregion
    }
}
