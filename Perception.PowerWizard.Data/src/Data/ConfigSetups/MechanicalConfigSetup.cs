/*
 * Keeps one shared set of torque and speed settings (span, auto-ranging, analog filter, inversion,
 * reference pulse, minimum pulse width, pole pairs) and pushes each to every matching digital or
 * analog channel that ConfigSetupInfo lists. Setters store a requested value, derive an actual
 * value the channels can accept, write it to each channel and notify only when a channel really
 * changed. The setup listens to each channel's PropertyChanged and re-applies its stored request,
 * or recomputes the span from the sensor, when hardware alters a value. ReApplyHardwareChannels
 * replays all requests after channels are replaced; settings round-trip through serialization and
 * key/value dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Perception.Common.ExtensionMethods;
using Perception.PowerWizard.Data.Properties;

namespace Perception.PowerWizard.Data.ConfigSetups
{
    /// <summary>
    /// The configuration properties shared by different measurement methods that involve torque and speed measurements.
    /// </summary>
    [Serializable]
    internal class MechanicalConfigSetup : ConfigSetup, Interfaces.IPWMechanicalConfigSetup, System.Runtime.Serialization.ISerializable
    {
        #region Constants

        /// <summary>
        /// The permittable difference in percentage between torque and speed channels in applying (synching) settings.
        /// For example, if one torque channel has a minimumvalue that is 9014 Hz, it may be synched with other torque channels that are no more than 9014 Hz + (9014 Hz * 
        /// ALLOWED_SPAN_DIFFERENCE_PERCENTAGE/100), which allows values less than that up to 9464.7 Hz.
        /// Because spans and frequencies may then differ, the resultant values may be internally modified.
        /// </summary>
        private const int ALLOWED_SPAN_DIFFERENCE_PERCENTAGE = 5;

        /// <summary>
        /// The maximum number of times a changed digital span is re-applied before the channel's value is accepted.
        /// </summary>
        private const int REPPLY_SPANCOUNTER = 5;

        #endregion Constants

        #region Data typically stored in hardware

        /// <summary>
        /// Particular for digital channels: Minimum pulse width.
        /// </summary>
        private Interfaces.PWMinimumPulseWidth _torqueMinimumPulseWidth;

        /// <summary>
        /// Particular for digital channels: Minimum pulse width.
        /// </summary>
        private Interfaces.PWMinimumPulseWidth _speedMinimumPulseWidth;

        /// <summary>
        /// Specific for analog channels: Filter is enabled or not. To be set inside hardware channels.
        /// </summary>
        private bool _torqueFilterEnabled;
        /// <summary>
        /// Specific for analog channels: Filter is enabled or not; To be set inside hardware channels.
        /// </summary>
        private bool _speedFilterEnabled;

        /// <summary>
        /// The actually supported filter frequencies by this torque channel as read from the channels.
        /// </summary>
        private List<double> _torqueFilterFrequencies;
        /// <summary>
        /// The actually supported filter frequencies by this speed channel as read from the channels.
        /// </summary>
        private List<double> _speedFilterFrequencies;

        #endregion Data typically stored in hardware

        #region Working variables

        /// <summary>
        /// The requested span.
        /// Hardware should follow requested value as closely as it is able to.
        /// </summary>
        private double _torqueSpan_Requested = 1000.0;
        /// <summary>
        /// Actual span that is applied to hardware, which depends on the constraints the hardware has in which ranges it can be set at all.
        /// Hardware should follow requested value as closely as it is able to.
        /// </summary>
        private double _torqueSpan_Actual = 1000.0;

        /// <summary>
        /// The requested span.
        /// Hardware should follow requested value as closely as it is able to.
        /// </summary>
        private double _speedSpan_Requested = 1000.0;
        /// <summary>
        /// Actual span that is applied to hardware, which depends on the constraints the hardware has in which ranges it can be set at all.
        /// Hardware should follow requested value as closely as it is able to.
        /// </summary>
        private double _speedSpan_Actual = 1000.0;

        /// <summary>
        /// Particular for analog torque channels: Filter frequency. May or may not have an effect depending on the MU, but it'll be applied nevertheless.
        /// Represents the actual filter frequency as applied to hardware, which may deviate from request, because hardware can't always set the exact value.
        /// </summary>
        private double _torqueFilterFrequency_Actual = double.NaN;
        /// <summary>
        /// Specific for analog speed channels: Filter frequency. May or may not have an effect depending on the MU, but it'll be applied nevertheless.
        /// Represents the actual filter frequency as applied to hardware, which may deviate from request, because hardware can't always set the exact value.
        /// </summary>
        private double _speedFilterFrequency_Actual = double.NaN;
        /// <summary>
        /// Particular for analog torque channels: Filter frequency. May or may not have an effect depending on the MU, but it'll be applied nevertheless.
        /// Represents the requested filter frequency value, which doesn't have to be part of hardware's capability.
        /// </summary>
        private double _torqueFilterFrequency_Requested = double.NaN;
        /// <summary>
        /// Specific for analog speed channels: Filter frequency. May or may not have an effect depending on the MU, but it'll be applied nevertheless.
        /// Represents the requested filter frequency value, which doesn't have to be part of hardware's capability.
        /// </summary>
        private double _speedFilterFrequency_Requested = double.NaN;

        /// <summary>
        /// Keeps track of channels currently hooked to.
        /// </summary>
        private List<Interfaces.IPWChannel> _hookedSpeedChannels = new List<Interfaces.IPWChannel>();

        /// <summary>
        /// Keeps track of channels currently hooked to.
        /// </summary>
        private List<Interfaces.IPWChannel> _hookedTorqueChannels = new List<Interfaces.IPWChannel>();

        /// <summary>
        /// Nr of pole pairs for digital MUs, which must be known for the MU measurement method.
        /// </summary>
        private int _nrPolePairs = 1;

        #endregion Working variables

        /// <summary>
        /// Field initializers have already set both requested spans to 1000 before this body runs,
        /// so the two Set calls push that value to whatever channels exist now. Hooking follows, so
        /// later hardware changes to span, filter or sensor come back through the channel handlers.
        /// The Preferences subscription must be removed again in DisposeInternal, because
        /// Preferences.Instance keeps a reference to this instance for as long as the handler stays
        /// attached.
        /// </summary>
        public MechanicalConfigSetup(ConfigSetupInfo configSetupInfo, Interfaces.IPWHardwareProvider hardwareProvider, Interfaces.IPWMeasurementMethod measurementMethod)
            : base(configSetupInfo, hardwareProvider, measurementMethod)
        {
            // Keep the last setups because otherwise they're pestered to default values upon capability query.
            SetTorqueSpan(_torqueSpan_Requested);
            // Speed is applied after torque, but the two are independent; each Set call only
            // touches channels of its own kind and returns quietly when none exist or when
            // ConfigSetupInfo is null.
            SetSpeedSpan(_speedSpan_Requested);

            // HookChannels unhooks first, so calling it again on this instance does not
            // double-subscribe the handlers to a channel.
            HookChannels();

            Core.Property.PropertyChanged.HookPropertyChanged(Preferences.Instance, OnPreferencesPropertyChanged);
        }


        #region Serialization

        /// <summary>
        /// These keys name the entries in the serialization stream; renaming any of them breaks
        /// reading data that was written with the old key.
        /// </summary>
        private const string serAutoRangeEnabledTorque = "MechanicalConfigSetup.AutoRangeEnabledTorque";
        private const string serAutoRangeEnabledSpeed = "MechanicalConfigSetup.AutoRangeEnabledSpeed";
        private const string serTorqueSpan = "MechanicalConfigSetup.TorqueSpan";
        private const string serSpeedSpan = "MechanicalConfigSetup.SpeedSpan";
        private const string serTorqueFilterFrequency = "MechanicalConfigSetup.TorqueFilterFrequency";
        private const string serSpeedFilterFrequency = "MechanicalConfigSetup.SpeedFilterFrequency";
        private const string serTorqueFilterEnabled = "MechanicalConfigSetup.TorqueFilterEnabled";
        private const string serSpeedFilterEnabled = "MechanicalConfigSetup.SpeedFilterEnabled";
        /// <summary>
        /// The reference pulse, inversion and pulse-width keys below are read with TryGetValue, so
        /// a stream that lacks them still loads and leaves the current channel values alone.
        /// </summary>
        private const string serUseReferencePulse = "MechanicalConfigSetup.UseReferencePulse";
        private const string serInvertReferencePulse = "MechanicalConfigSetup.InvertReferencePulse";
        private const string serReferencePulseAngleOffset = "MechanicalConfigSetup.ReferencePulseAngleOffset";
        private const string serInvertTorque = "MechanicalConfigSetup.InvertTorque";
        private const string serInvertSpeed = "MechanicalConfigSetup.InvertSpeed";
        private const string serTorqueMinimumPulseWidth = "MechanicalConfigSetup.TorqueMinimumPulseWidth";
        private const string serSpeedMinimumPulseWidth = "MechanicalConfigSetup.SpeedMinimumPulseWidth";

        /// <summary>
        /// Each value is read with the current field as its fallback, stored as the request and
        /// immediately pushed through its setter, so channels that exist already pick it up. Spans
        /// come first, then auto-ranging, filter frequency and filter type. The auto-range fallback
        /// is false rather than the field, so a stream without those keys switches auto-ranging off
        /// on the analog channels instead of leaving it unknown.
        /// </summary>
        internal MechanicalConfigSetup(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            // The stream holds the actual span written by GetObjectData, so on reload that actual
            // value becomes the new request; a clipped span therefore does not bring the original,
            // unclipped request back.
            _torqueSpan_Requested = Core.Serialization.SerializationHelper.GetValue<double>(info, serTorqueSpan, _torqueSpan_Requested);
            SetTorqueSpan(_torqueSpan_Requested);
            _speedSpan_Requested = Core.Serialization.SerializationHelper.GetValue<double>(info, serSpeedSpan, _speedSpan_Requested);
            SetSpeedSpan(_speedSpan_Requested);
            // GetValue returns a plain bool, so after this line the nullable field always has a
            // value and SetAutoRangeEnabledSpeed will not skip it.
            _autoRange_Requested_Speed = Core.Serialization.SerializationHelper.GetValue<bool>(info, serAutoRangeEnabledSpeed, false);
            SetAutoRangeEnabledSpeed(_autoRange_Requested_Speed);
            _autoRange_Requested_Torque = Core.Serialization.SerializationHelper.GetValue<bool>(info, serAutoRangeEnabledTorque, false);
            SetAutoRangeEnabledTorque(_autoRange_Requested_Torque);
            // A missing key keeps the NaN default, and SetTorqueFilterFrequency ignores NaN, so
            // the channels' own filter frequency then stays as it is.
            _torqueFilterFrequency_Requested = Core.Serialization.SerializationHelper.GetValue<double>(info, serTorqueFilterFrequency, _torqueFilterFrequency_Requested);
            SetTorqueFilterFrequency(_torqueFilterFrequency_Requested);
            _speedFilterFrequency_Requested = Core.Serialization.SerializationHelper.GetValue<double>(info, serSpeedFilterFrequency, _speedFilterFrequency_Requested);
            SetSpeedFilterFrequency(_speedFilterFrequency_Requested);
            // The filter flag is applied after the frequency, in the same order the
            // FilterFrequency channel handlers use, so the filter type is set against the
            // frequency that was just chosen.
            _torqueFilterEnabled = Core.Serialization.SerializationHelper.GetValue<bool>(info, serTorqueFilterEnabled, _torqueFilterEnabled);
            SetTorqueFilterEnabled(_torqueFilterEnabled);
            _speedFilterEnabled = Core.Serialization.SerializationHelper.GetValue<bool>(info, serSpeedFilterEnabled, _speedFilterEnabled);
            SetSpeedFilterEnabled(_speedFilterEnabled);

            // Optional (non-conclusive) values
            {
                // One flag is reused for every optional lookup; each TryGetValue overwrites it
                // before the following if reads it.
                bool valuePresent;
                
                // The false fallback is never applied, because SetUseReferencePulse runs only when
                // the key was found; the setter also records the value in a loaded field, which
                // ReApplyHardwareChannels replays later.
                bool useReference = Core.Serialization.SerializationHelper.TryGetValue<bool>(info, serUseReferencePulse, false, out valuePresent);
                if (valuePresent)
                {
                    SetUseReferencePulse(useReference);
                }

                bool invertReference = Core.Serialization.SerializationHelper.TryGetValue<bool>(info, serInvertReferencePulse, false, out valuePresent);
                if (valuePresent)
                {
                    SetInvertReferencePulse(invertReference);
                }

                // NaN is only the placeholder for a missing entry; the value reaches the channels
                // only when the key was present in the stream.
                double referencePulseAngleOffset = Core.Serialization.SerializationHelper.TryGetValue<double>(info, serReferencePulseAngleOffset, double.NaN, out valuePresent);
                if (valuePresent)
                {
                    SetReferencePulseAngleOffset(referencePulseAngleOffset);
                }

                bool invertTorque = Core.Serialization.SerializationHelper.TryGetValue<bool>(info, serInvertTorque, false, out valuePresent);
                if (valuePresent)
                {
                    SetInvertTorque(invertTorque);
                }

                bool invertSpeed = Core.Serialization.SerializationHelper.TryGetValue<bool>(info, serInvertSpeed, false, out valuePresent);
                if (valuePresent)
                {
                    SetInvertSpeed(invertSpeed);
                }

                // Unlike the other optional values, pulse widths are only stored in the fields
                // here and not written to any channel; they reach the channels when a setter or a
                // MinimumPulseWidth change handler runs later.
                Interfaces.PWMinimumPulseWidth torqueMinimumPulseWidth = Core.Serialization.SerializationHelper.TryGetValue<Interfaces.PWMinimumPulseWidth>(info, serTorqueMinimumPulseWidth, default(Interfaces.PWMinimumPulseWidth), out valuePresent);
                if (valuePresent)
                {
                    _torqueMinimumPulseWidth = torqueMinimumPulseWidth;
                }
                Interfaces.PWMinimumPulseWidth speedMinimumPulseWidth = Core.Serialization.SerializationHelper.TryGetValue<Interfaces.PWMinimumPulseWidth>(info, serSpeedMinimumPulseWidth, default(Interfaces.PWMinimumPulseWidth), out valuePresent);
                if (valuePresent)
                {
                    _speedMinimumPulseWidth = speedMinimumPulseWidth;
                }
            }

            // The serialization path attaches the same Preferences handler as the normal
            // constructor, so DisposeInternal can detach it the same way whichever constructor
            // built the instance.
            Core.Property.PropertyChanged.HookPropertyChanged(Preferences.Instance, OnPreferencesPropertyChanged);
        }
        /// <summary>
        /// As an explicit interface implementation, the unqualified call below reaches the other
        /// GetObjectData member rather than this one, so the entries it writes go in before this
        /// class's own keys.
        /// </summary>
        void System.Runtime.Serialization.ISerializable.GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            GetObjectData(info, context);

            // Spans are written as actual values but filter frequencies as requested values, so a
            // reload restores the span the hardware really used while still asking for the
            // original filter frequency.
            info.AddValue(serTorqueSpan, _torqueSpan_Actual); // Serialize the actual value.
            info.AddValue(serSpeedSpan, _speedSpan_Actual); // Serialize the actual value.
            // An auto-range state that was never read or set stays null and is left out; the
            // deserializing constructor then falls back to false for it.
            if (_autoRange_Requested_Torque.HasValue)
            {
                info.AddValue(serAutoRangeEnabledTorque, _autoRange_Requested_Torque.Value);
            }
            if (_autoRange_Requested_Speed.HasValue)
            {
                info.AddValue(serAutoRangeEnabledSpeed, _autoRange_Requested_Speed.Value);
            }
            info.AddValue(serTorqueFilterFrequency, _torqueFilterFrequency_Requested);
            info.AddValue(serSpeedFilterFrequency, _speedFilterFrequency_Requested);
            info.AddValue(serTorqueFilterEnabled, _torqueFilterEnabled);
            info.AddValue(serSpeedFilterEnabled, _speedFilterEnabled);

            // Both pulse widths are always written, even for setups without digital channels, so
            // the optional reads in the deserializing constructor find them whenever this version
            // wrote the stream.
            info.AddValue(serTorqueMinimumPulseWidth, _torqueMinimumPulseWidth);
            info.AddValue(serSpeedMinimumPulseWidth, _speedMinimumPulseWidth);
        }
        #endregion Serialization


        #region Unhooking

        /// <summary>
        /// Disposes the object of any native resources, etc.
        /// </summary>
        protected override void DisposeInternal(bool disposing)
        {
            // Only on managed disposal are the channel handlers and the Preferences handler
            // removed; without this the channels and Preferences.Instance would keep raising
            // events into a disposed setup.
            if (disposing) // Dispose of managed resources.
            {
                UnhookChannels();
                Core.Property.PropertyChanged.UnhookPropertyChanged(Preferences.Instance, OnPreferencesPropertyChanged);
            }
            base.DisposeInternal(disposing);
        }

        #endregion Unhooking


        #region Channels

        /// <summary>
        /// Keeps track of channels currently hooked to and allows for unhooking properly.
        /// </summary>
        protected override void HookChannels()
        {
            // Unhooking first removes handlers from the channels recorded by an earlier call, so
            // replaced channels stop sending events here and remaining ones are not subscribed
            // twice.
            UnhookChannels();
            // With no ConfigSetupInfo nothing is hooked, and the earlier hooks were already
            // removed by the line above.
            if (ConfigSetupInfo != null)
            {
                // Set "this" as the channels' setup to properly serialize it, etc.
                IReadOnlyList<Interfaces.IPWChannel> speedChannels = ConfigSetupInfo.GetChannels(Interfaces.PWChannelType.DigitalSpeed, false);
                foreach (Interfaces.IPWChannel channel in speedChannels)
                {
                    channel.Setup = this;
                    // For channels that raise PropertyChanged, hooking also rebuilds the speed
                    // sensor list, so a setup with several speed channels raises the SpeedSensors
                    // notification once per channel here.
                    HookSpeedChannel(channel);
                }
                // The channels are recorded whether or not they implement INotifyPropertyChanged;
                // UnhookSpeedChannel skips the ones that do not.
                _hookedSpeedChannels.AddRange(speedChannels);

                IReadOnlyList<Interfaces.IPWChannel> torqueChannels = ConfigSetupInfo.GetChannels(Interfaces.PWChannelType.DigitalTorque, false);
                foreach (Interfaces.IPWChannel channel in torqueChannels)
                {
                    channel.Setup = this;
                    HookTorqueChannel(channel);
                }
                _hookedTorqueChannels.AddRange(torqueChannels);

                // The same local is reused for the analog list; the digital list was already
                // copied into the tracking list, so overwriting the reference loses nothing.
                speedChannels = ConfigSetupInfo.GetChannels(Interfaces.PWChannelType.AnalogSpeed, false);
                foreach (Interfaces.IPWChannel channel in speedChannels)
                {
                    channel.Setup = this;
                    HookSpeedChannel(channel);
                }
                _hookedSpeedChannels.AddRange(speedChannels);

                torqueChannels = ConfigSetupInfo.GetChannels(Interfaces.PWChannelType.AnalogTorque, false);
                foreach (Interfaces.IPWChannel channel in torqueChannels)
                {
                    channel.Setup = this;
                    HookTorqueChannel(channel);
                }
                _hookedTorqueChannels.AddRange(torqueChannels);
            }
        }

        /// <summary>
        /// Keeps track of channels currently hooked to and allows for unhooking properly.
        /// </summary>
        protected override void UnhookChannels()
        {
            // We don't have access to the hardware's ConfigCache, unfortunately.
            // The hardware uses the ConfigCache however only in the readers' (un)initializing, which is then done after hooking.
            // Therefore we don't need to "uncache" the captions, etc. using the channels at all at this point.
            foreach (Interfaces.IPWChannel speedChannel in _hookedSpeedChannels)
            {
                // Removing a handler that was never attached is a no-op for .NET events, so
                // recorded channels that never subscribed are harmless here.
                UnhookSpeedChannel(speedChannel);
            }
            foreach (Interfaces.IPWChannel torqueChannel in _hookedTorqueChannels)
            {
                UnhookTorqueChannel(torqueChannel);
            }
        }


        /// <summary>
        /// Only channels that implement INotifyPropertyChanged subscribe; others are written to by
        /// the setters but never report changes back, so hardware clipping on them is not
        /// re-applied.
        /// </summary>
        private void HookSpeedChannel(Interfaces.IPWChannel channel)
        {
            if (channel is System.ComponentModel.INotifyPropertyChanged notifyPropertyChanged)
            {
                notifyPropertyChanged.PropertyChanged += OnSpeedChannelPropertyChanged;
                // The sensor list is rebuilt as soon as the channel is hooked, so SpeedSensors
                // reflects the new channel without waiting for its Sensor to change.
                UpdateSpeedSensors();
            }
        }

        private void UnhookSpeedChannel(Interfaces.IPWChannel channel)
        {
            if (channel is System.ComponentModel.INotifyPropertyChanged notifyPropertyChanged)
            {
                notifyPropertyChanged.PropertyChanged -= OnSpeedChannelPropertyChanged;
            }
        }

        private void HookTorqueChannel(Interfaces.IPWChannel channel)
        {
            if (channel is System.ComponentModel.INotifyPropertyChanged notifyPropertyChanged)
            {
                notifyPropertyChanged.PropertyChanged += OnTorqueChannelPropertyChanged;
                // As with speed, each hooked torque channel triggers a full rebuild of the torque
                // sensor list and a TorqueSensors notification.
                UpdateTorqueSensors();
            }
        }

        private void UnhookTorqueChannel(Interfaces.IPWChannel channel)
        {
            if (channel is System.ComponentModel.INotifyPropertyChanged notifyPropertyChanged)
            {
                notifyPropertyChanged.PropertyChanged -= OnTorqueChannelPropertyChanged;
            }
        }


        /// <summary>
        /// The sender is checked as digital first and analog second; a sender of neither kind is
        /// ignored, and so is any sender that is not a channel.
        /// </summary>
        private void OnSpeedChannelPropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (sender is Interfaces.IPWDigitalSpeedChannel digitalSpeedChannel)
            {
                OnDigitalSpeedChannelPropertyChanged(digitalSpeedChannel, e);
            }
            else if (sender is Interfaces.IPWAnalogSpeedChannel analogSpeedChannel)
            {
                OnAnalogSpeedChannelPropertyChanged(analogSpeedChannel, e);
            }
        }

        /// <summary>
        /// Counts how many times in a row a digital speed Span change has been answered by
        /// re-applying the request. It goes back to zero on a Sensor change and in the SpeedSpan
        /// setter; the torque counter works the same way.
        /// </summary>
        private int _digitalSpeedSpanChangedCounter;
        /// <summary>
        /// Only Span, Sensor and MinimumPulseWidth are acted on; other property names fall through
        /// to default and are ignored.
        /// </summary>
        private void OnDigitalSpeedChannelPropertyChanged(Interfaces.IPWDigitalSpeedChannel? speedChannel, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (speedChannel == null)
            {
                return;
            }

            switch (e.PropertyName)
            {
                case nameof(Interfaces.IPWDigitalSpeedChannel.Span):
                    // Writing the span to a channel can raise another Span change, which would
                    // call back here. The counter stops this after REPPLY_SPANCOUNTER rounds: with
                    // the value 5, the sixth Span change in a row is left alone and the channel
                    // keeps whatever span it reports.
                    if (_digitalSpeedSpanChangedCounter < REPPLY_SPANCOUNTER) // Prevent eternal looping.
                    {
                        // Set the requested value instead of the possibly changed (e.g., clipped) value. Allows for waiting for correct value, despite current hardware not being able to set it.
                        _digitalSpeedSpanChangedCounter++;
                        SetSpeedSpan(_speedSpan_Requested);
                    }
                    break;
                case nameof(Interfaces.IPWDigitalSpeedChannel.Sensor):
                    // A new sensor starts a fresh round, so the re-apply budget is restored before
                    // the span is recomputed from the sensor's range.
                    _digitalSpeedSpanChangedCounter = 0;
                    UpdateSpeedSensors();
                    // This can overwrite the requested span with one derived from the sensor
                    // range, unless an update action is in progress, in which case the request
                    // stays as it was.
                    SetSpeedSpanBasedOnSensor();
                    
                    break;
                case nameof(Interfaces.IPWDigitalSpeedChannel.MinimumPulseWidth):
                    // Speed pushes the stored pulse width back to the channel, whereas the torque
                    // handler adopts the channel's value instead; a user change made on a speed
                    // channel itself is therefore reverted.
                    SetSpeedMinimumPulseWidth(_speedMinimumPulseWidth); // Reset to our last setting. It may not be a kept setting if the channel is new after changing the hardware.
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Analog speed channels react to auto-ranging, span, available spans, filter frequency,
        /// available filter frequencies and sensor changes; anything else is ignored.
        /// </summary>
        private void OnAnalogSpeedChannelPropertyChanged(Interfaces.IPWAnalogSpeedChannel? speedChannel, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (speedChannel == null)
            {
                return;
            }

            switch (e.PropertyName)
            {
                case nameof(Interfaces.IPWAnalogSpeedChannel.AutoRangeEnabled):
                    // A null request is ignored by the setter, so a channel whose auto-ranging
                    // changed before any state was read or set keeps its new state.
                    SetAutoRangeEnabledSpeed(_autoRange_Requested_Speed); // Reset to our last setting. It may not be a kept setting if the channel is new after changing the hardware.
                    break;
                case nameof(Interfaces.IPWAnalogSpeedChannel.Span):
                    // A null request counts as auto-ranging off, so the stored span is forced back
                    // onto the channel after any hardware range change.
                    if (!_autoRange_Requested_Speed.HasValue || !_autoRange_Requested_Speed.Value) // Fix range changed by automatically used analog input if auto-ranging is disabled.
                    {
                        SetSpeedSpan(_speedSpan_Requested); // Set the requested value instead of the possibly changed (e.g., clipped).
                    }
                    else // If auto-ranging, take the value provided.
                    {
                        // With auto-ranging requested, the span read from the first analog speed
                        // channel becomes both the request and the actual value; it is not written
                        // back to the other channels, so they may differ until the next
                        // SetSpeedSpan.
                        _speedSpan_Actual = _speedSpan_Requested = GetSpeedSpan();
                        NotifyPropertyChanged(nameof(Interfaces.IPWMechanicalConfigSetup.SpeedSpan));
                    }
                    break;
                case nameof(Interfaces.IPWAnalogSpeedChannel.AvailableSpans):
                    // A new list of available spans can change the overlap the request is clipped
                    // to, so the request is re-applied rather than keeping the old actual value.
                    SetSpeedSpan(_speedSpan_Requested);
                    break;
                case nameof(Interfaces.IPWAnalogSpeedChannel.FilterFrequency):
                    // Re-applying the request clips it again to the cached available frequencies;
                    // if the channel had just been set to that value, nothing is written and no
                    // further notification follows.
                    SetSpeedFilterFrequency(_speedFilterFrequency_Requested); // Set the requested value instead of the possibly changed (e.g., clipped).
                    SetSpeedFilterEnabled(_speedFilterEnabled); // And set the filter type based on this changed filter (the other may otherwise revoke the filter if the current type wasn't acceptable.
                    break;
                case nameof(Interfaces.IPWAnalogSpeedChannel.AvailableFilterFrequencies):
                    // The cached intersection is refreshed before the frequency is re-applied, so
                    // the clip below uses the channel's new capabilities instead of the old list.
                    _speedFilterFrequencies = GetSupportedSpeedFilterFrequencies();
                    NotifyPropertyChanged(nameof(Interfaces.IPWMechanicalConfigSetup.AvailableSpeedFilterFrequencies));
                    SetSpeedFilterFrequency(_speedFilterFrequency_Requested); // Reset to our last setting. It may not be a kept setting if the channel is new after changing the hardware.
                    SetSpeedFilterEnabled(_speedFilterEnabled); // Update the filter type based on the changed filter frequencies, which may have an effect.
                    break;
                case nameof(Interfaces.IPWAnalogSpeedChannel.Sensor):
                    // Unlike the digital case there is no re-apply counter to reset, because
                    // analog span changes are bounded by the auto-range check and the clipping
                    // instead.
                    UpdateSpeedSensors();
                    SetSpeedSpanBasedOnSensor();
                    break;
                default:
                    break;
            }
        }


        /// <summary>
        /// Dispatches torque channel events the same way as OnSpeedChannelPropertyChanged, checking
        /// the digital interface before the analog one.
        /// </summary>
        private void OnTorqueChannelPropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (sender is Interfaces.IPWDigitalTorqueChannel digitalTorqueChannel)
            {
                OnDigitalTorqueChannelPropertyChanged(digitalTorqueChannel, e);
            }
            else if (sender is Interfaces.IPWAnalogTorqueChannel analogTorqueChannel)
            {
                OnAnalogTorqueChannelPropertyChanged(analogTorqueChannel, e);
            }
        }

        /// <summary>
        /// Same role as the digital speed counter: it bounds how often a digital torque Span change
        /// triggers re-applying the requested span, and is reset on a Sensor change and in the
        /// TorqueSpan setter.
        /// </summary>
        private int _digitalTorqueSpanChangedCounter;
        private void OnDigitalTorqueChannelPropertyChanged(Interfaces.IPWDigitalTorqueChannel? torqueChannel, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (torqueChannel == null)
            {
                return;
            }

            switch (e.PropertyName)
            {
                case nameof(Interfaces.IPWDigitalTorqueChannel.Span):
                    // With REPPLY_SPANCOUNTER at 5, up to five hardware span changes in a row are
                    // answered with the request; after that the channel's own span is kept until
                    // the counter is reset.
                    if (_digitalTorqueSpanChangedCounter < REPPLY_SPANCOUNTER) // Prevent eternal looping.
                    {
                        // Set the requested value instead of the possibly changed (e.g., clipped) value. Allows for waiting for correct value, despite current hardware not being able to set it.
                        _digitalTorqueSpanChangedCounter++;
                        SetTorqueSpan(_torqueSpan_Requested);
                    }
                    break;
                case nameof(Interfaces.IPWDigitalTorqueChannel.Sensor):
                    _digitalTorqueSpanChangedCounter = 0;
                    UpdateTorqueSensors();
                    // For digital torque, a new sensor also picks a measuring time after the span,
                    // so both follow the sensor's range and zero sensitivity.
                    SetTorqueSpanBasedOnSensor();
                    SetMeasuringTimeBasedOnSensor();
                    break;
                case nameof(Interfaces.IPWDigitalTorqueChannel.MinimumPulseWidth):
                    // The channel's value is taken over and pushed to every other digital torque
                    // channel, so a change on one channel spreads to all of them.
                    SetTorqueMinimumPulseWidth(torqueChannel.MinimumPulseWidth); // Adopt the channel's setting.
                    break;
                case nameof(Interfaces.IPWDigitalTorqueChannel.MeasuringTime):
                    // The notification reuses the channel property's name, so listeners on this
                    // setup see MeasuringTime even though the setup stores no measuring time of
                    // its own.
                    NotifyPropertyChanged(nameof(Interfaces.IPWDigitalTorqueChannel.MeasuringTime));
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Mirrors the analog speed handler for torque channels; the only differences are the
        /// torque fields and notification names.
        /// </summary>
        private void OnAnalogTorqueChannelPropertyChanged(Interfaces.IPWAnalogTorqueChannel? torqueChannel, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (torqueChannel == null)
            {
                return;
            }

            switch (e.PropertyName)
            {
                case nameof(Interfaces.IPWAnalogTorqueChannel.AutoRangeEnabled):
                    SetAutoRangeEnabledTorque(_autoRange_Requested_Torque); // Reset to our last setting. It may not be a kept setting if the channel is new after changing the hardware.
                    break;
                case nameof(Interfaces.IPWAnalogTorqueChannel.Span):
                    // Auto-ranging that is off or still unknown restores the stored torque span;
                    // when it is on, the first analog torque channel's span is taken over as the
                    // new request.
                    if (!_autoRange_Requested_Torque.HasValue || !_autoRange_Requested_Torque.Value) // Fix range changed by automatically used analog input if auto-ranging is disabled.
                    {
                        SetTorqueSpan(_torqueSpan_Requested); // Set the requested value instead of the possibly changed (e.g., clipped).
                    }
                    else // If auto-ranging, take the value provided.
                    {
                        _torqueSpan_Actual = _torqueSpan_Requested = GetTorqueSpan();
                        NotifyPropertyChanged(nameof(Interfaces.IPWMechanicalConfigSetup.TorqueSpan));
                    }
                    break;
                case nameof(Interfaces.IPWAnalogTorqueChannel.AvailableSpans):
                    SetTorqueSpan(_torqueSpan_Requested);
                    break;
                case nameof(Interfaces.IPWAnalogTorqueChannel.FilterFrequency):
                    SetTorqueFilterFrequency(_torqueFilterFrequency_Requested); // Set the requested value instead of the possibly changed (e.g., clipped).
                    SetTorqueFilterEnabled(_torqueFilterEnabled); // And set the filter type based on this changed filter (the other may otherwise revoke the filter if the current type wasn't acceptable.
                    break;
                case nameof(Interfaces.IPWAnalogTorqueChannel.AvailableFilterFrequencies):
                    _torqueFilterFrequencies = GetSupportedTorqueFilterFrequencies();
                    NotifyPropertyChanged(nameof(Interfaces.IPWMechanicalConfigSetup.AvailableTorqueFilterFrequencies));
                    SetTorqueFilterFrequency(_torqueFilterFrequency_Requested); // Reset to our last setting. It may not be a kept setting if the channel is new after changing the hardware.
                    SetTorqueFilterEnabled(_torqueFilterEnabled); // Update the filter type based on the changed filter frequencies, which may have an effect.
                    break;
                case nameof(Interfaces.IPWAnalogTorqueChannel.Sensor):
                    UpdateTorqueSensors();
                    SetTorqueSpanBasedOnSensor();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Only the UseIndependentFilters preference is handled; any other preference change leaves
        /// the filters alone.
        /// </summary>
        private void OnPreferencesPropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(Preferences.UseIndependentFilters):
                    // Turning independent filters off copies the torque filter state and frequency
                    // onto speed through the interface setters, so the usual clipping and
                    // notifications apply. For digital torque the getters give false and NaN;
                    // speed filtering is then switched off and its frequency is left alone, since
                    // NaN is ignored.
                    if (!Preferences.Instance.UseIndependentFilters)
                    {
                        Interfaces.IPWMechanicalConfigSetup properties = this;
                        properties.SpeedFilterEnabled = properties.TorqueFilterEnabled;
                        properties.SpeedFilterFrequency = properties.TorqueFilterFrequency;
                    }
                    break;
                default:
                    break;
            }
        }

        #endregion Channels


        #region Interface impl

        #region FilterCanBeDisabled

        /// <summary>
        /// Caches the answer of GetFilterCanBeDisabled; null means not yet computed.
        /// UpdateFilterCanBeDisabled refreshes it in ReApplyHardwareChannels, and otherwise it is
        /// not recomputed when channels change.
        /// </summary>
        private bool? _filtersCanBeDisabled;
        bool Interfaces.IPWMechanicalConfigSetup.FilterCanBeDisabled
        {
            get
            {
                // Once computed, the cached value is returned without reading the channels again.
                if (_filtersCanBeDisabled != null)
                {
                    return _filtersCanBeDisabled.Value;
                }

                _filtersCanBeDisabled = GetFilterCanBeDisabled();

                return _filtersCanBeDisabled.Value;
            }
        }

        /// <summary>
        /// True only when at least one analog speed or torque channel is in use and every such
        /// channel offers NoFilter among its filter types. For example, digital torque plus two
        /// analog speed channels that both list NoFilter gives a count of 2, hence true; if either
        /// channel lacked NoFilter the result would be false.
        /// </summary>
        private bool GetFilterCanBeDisabled()
        {
            if (ConfigSetupInfo == null)
            {
                return false;
            }

            // Whether a side is digital comes from the requirements' capability counts, not from
            // the channels, so a side counts as analog even when no analog channel exists.
            bool isSpeedDigital = SpeedIsDigital;
            bool isTorqueDigital = TorqueIsDigital;
            
            // With both sides digital there is no analog filter to switch off at all.
            if (isTorqueDigital && isSpeedDigital) // Both speed and torque are digital
            {
                return false;
            }

            int analogChannelsCount = 0;

            if (!isSpeedDigital)
            {
                IReadOnlyList<Interfaces.IPWChannel> analogSpeedChannels = ConfigSetupInfo.GetChannels(Interfaces.PWChannelType.AnalogSpeed, false);
                analogChannelsCount += analogSpeedChannels.Count;
                if (analogSpeedChannels.Count > 0)
                {
                    // The foreach casts each entry to the analog speed interface, so the list
                    // returned for AnalogSpeed must hold only such channels, or the cast throws.
                    foreach (Interfaces.IPWAnalogSpeedChannel analogSpeedChannel in analogSpeedChannels)
                    {
                        IReadOnlyList<Interfaces.PWFilterTypes> availableFilters = analogSpeedChannel.AvailableFilterTypes;
                        // One channel without NoFilter is enough to refuse, because filtering is
                        // set on all channels of a side together.
                        if (!availableFilters.Contains(Interfaces.PWFilterTypes.NoFilter))
                        {
                            return false;
                        }
                    }
                }
            }

            if (!isTorqueDigital)
            {
                IReadOnlyList<Interfaces.IPWChannel> analogTorqueChannels = ConfigSetupInfo.GetChannels(Interfaces.PWChannelType.AnalogTorque, false);
                analogChannelsCount += analogTorqueChannels.Count;
                if (analogTorqueChannels.Count > 0)
                {
                    foreach (Interfaces.IPWAnalogTorqueChannel analogTorqueChannel in analogTorqueChannels)
                    {
                        IReadOnlyList<Interfaces.PWFilterTypes> availableFilters = analogTorqueChannel.AvailableFilterTypes;
                        if (!availableFilters.Contains(Interfaces.PWFilterTypes.NoFilter))
                        {
                            return false;
                        }
                    }
                }
            }

            // If no analog channels, there's also no filter to disable.
            return analogChannelsCount > 0;
        }

        #endregion FilterCanBeDisabled


        #region AutoRanging

        /// <summary>
        /// Holds the requested speed auto-ranging state; null means it was neither set,
        /// deserialized nor readable from a channel yet. The handlers and ReApplyHardwareChannels
        /// re-apply it only when it has a value.
        /// </summary>
        private bool? _autoRange_Requested_Speed;
        bool Interfaces.IPWMechanicalConfigSetup.AutoRangeEnabled_Speed
        {
            get
            {
                // On first read the state of the first analog speed channel is taken over; without
                // such a channel it stays null and will be looked up again on the next read.
                if (!_autoRange_Requested_Speed.HasValue)
                {
                    _autoRange_Requested_Speed = GetAutoRangeEnabledSpeed();
                }
                // The null check guards the case where no analog speed channel was found, which
                // then reports false.
                return _autoRange_Requested_Speed is not null && _autoRange_Requested_Speed.Value; // If null, no analog channels and result should't matter.
            }
            // A plain bool from the interface always has a value, so the setter will always store
            // it and push it to the channels.
            set => SetAutoRangeEnabledSpeed(value);
        }

        private bool? _autoRange_Requested_Torque;
        bool Interfaces.IPWMechanicalConfigSetup.AutoRangeEnabled_Torque
        {
            get
            {
                if (!_autoRange_Requested_Torque.HasValue)
                {
                    _autoRange_Requested_Torque = GetAutoRangeEnabledTorque();
                }
                return _autoRange_Requested_Torque is not null && _autoRange_Requested_Torque.Value; // If null, no analog channels and result should't matter.
            }
            set => SetAutoRangeEnabledTorque(value);
        }

        /// <summary>
        /// Gets the auto-ranging state of the first analog torque channel, or null if there is none.
        /// </summary>
        private bool? GetAutoRangeEnabledTorque()
        {
            if (ConfigSetupInfo == null)
            {
                return null;
            }

            // Only the first analog torque channel is asked; the setter keeps every channel in
            // line, so that one is taken as representative.
            if (ConfigSetupInfo.GetFirstChannel(Interfaces.PWChannelType.AnalogTorque) is Interfaces.IPWAnalogTorqueChannel analogTorqueChannel)
            {
                return analogTorqueChannel.AutoRangeEnabled;
            }

            return null;
        }

        /// <summary>
        /// Gets the auto-ranging state of the first analog speed channel, or null if there is none.
        /// </summary>
        private bool? GetAutoRangeEnabledSpeed()
        {
            if (ConfigSetupInfo == null)
            {
                return null;
            }

            if (ConfigSetupInfo.GetFirstChannel(Interfaces.PWChannelType.AnalogSpeed) is Interfaces.IPWAnalogSpeedChannel analogSpeedChannel)
            {
                return analogSpeedChannel.AutoRangeEnabled;
            }

            return null;
        }

        /// <summary>
        /// A null value leaves both the request and the channels alone, so re-applying a never-set
        /// state does not force the channels either way.
        /// </summary>
        private void SetAutoRangeEnabledSpeed(bool? value)
        {
            if (!value.HasValue)
            {
                return;
            }

            // The request is stored even when no channel exists, so it can be applied to channels
            // that appear later.
            _autoRange_Requested_Speed = value;
            bool hasChanged = false;
            if (ConfigSetupInfo != null)
            {
                IReadOnlyList<Interfaces.IPWChannel> analogSpeedChannels = ConfigSetupInfo.GetChannels(Interfaces.PWChannelType.AnalogSpeed, false);
                foreach (Interfaces.IPWAnalogSpeedChannel analogSpeedChannel in analogSpeedChannels)
                {
                    // Only channels whose state differs are written, and the notification fires
                    // only if at least one of them was, so re-applying an unchanged state stays
                    // quiet.
                    if (analogSpeedChannel.AutoRangeEnabled != value.Value)
                    {
                        hasChanged = true;
                        analogSpeedChannel.AutoRangeEnabled = value.Value;
                    }
                }
            }

            if (hasChanged)
            {
                NotifyPropertyChanged(nameof(Interfaces.IPWMechanicalConfigSetup.AutoRangeEnabled_Speed));
            }
        }

        /// <summary>
        /// Same steps as SetAutoRangeEnabledSpeed for the analog torque channels and the torque
        /// request.
        /// </summary>
        private void SetAutoRangeEnabledTorque(bool? value)
        {
            if (!value.HasValue)
            {
                return;
            }

            _autoRange_Requested_Torque = value;
            bool hasChanged = false;
            if (ConfigSetupInfo != null)
            {
                IReadOnlyList<Interfaces.IPWChannel> analogTorqueChannels = ConfigSetupInfo.GetChannels(Interfaces.PWChannelType.AnalogTorque, false);
                foreach (Interfaces.IPWAnalogTorqueChannel analogTorqueChannel in analogTorqueChannels)
                {
                    if (analogTorqueChannel.AutoRangeEnabled != value.Value)
                    {
                        hasChanged = true;
                        analogTorqueChannel.AutoRangeEnabled = value.Value;
                    }
                }
            }

            if (hasChanged)
            {
                NotifyPropertyChanged(nameof(Interfaces.IPWMechanicalConfigSetup.AutoRangeEnabled_Torque));
            }
        }

        #endregion AutoRanging


        #region Digital or analog

        /// <summary>
        /// Gets a value indicating whether the requirements ask for digital torque channels.
        /// </summary>
        private bool TorqueIsDigital
        {
            get
            {
                Interfaces.IPWConfigSetupInfo? configSetupInfo = ConfigSetupInfo;
                if (configSetupInfo == null)
                {
                    return false;
                }
                // When Requirements is null the lifted comparison with 0 gives false, so torque
                // then counts as analog.
                return configSetupInfo.Requirements?.GetCapability(Interfaces.PWCapsInt.NrDigitalTorqueChannels) > 0;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the requirements ask for digital speed channels.
        /// </summary>
        private bool SpeedIsDigital
        {
            get
            {
                Interfaces.IPWConfigSetupInfo? configSetupInfo = ConfigSetupInfo;
                if (configSetupInfo == null)
                {
                    return false;
                }
                // Same rule for speed: a positive number of digital speed channels in the
                // requirements makes speed digital; otherwise it is treated as analog.
                return configSetupInfo.Requirements?.GetCapability(Interfaces.PWCapsInt.NrDigitalSpeedChannels) > 0;
            }
        }

        #endregion Digital or analog


        #region Range

        /// <summary>
        /// Both span fields start at 1000 and SetTorqueSpan never stores NaN, so the read from
        /// hardware below only happens if some other code sets both fields to NaN.
        /// </summary>
        double Interfaces.IPWMechanicalConfigSetup.TorqueSpan
        {
            get
            {
                if (double.IsNaN(_torqueSpan_Actual) && double.IsNaN(_torqueSpan_Requested))
                {
                    _torqueSpan_Actual = GetTorqueSpan();
                    _torqueSpan_Requested = _torqueSpan_Actual;
                }
                return _torqueSpan_Actual;
            }
            set
            {
                // A deliberate new value restores the full re-apply budget for digital span
                // changes, so hardware clipping after it is answered again.
                _digitalTorqueSpanChangedCounter = 0;
                SetTorqueSpan(value);
            }
        }

        double Interfaces.IPWMechanicalConfigSetup.SpeedSpan
        {
            get
            {
                if (double.IsNaN(_speedSpan_Actual) && double.IsNaN(_speedSpan_Requested))
                {
                    _speedSpan_Actual = GetSpeedSpan();
                    _speedSpan_Requested = _speedSpan_Actual;
                }
                return _speedSpan_Actual;
            }
            set
            {
                _digitalSpeedSpanChangedCounter = 0;
                SetSpeedSpan(value);
            }
        }

        /// <summary>
        /// Gets the current torque span from hardware.
        /// You may want to reset it using a setter afterwards.
        /// </summary>
        private double GetTorqueSpan()
        {
            // Reads the span of the first channel on the side selected by TorqueIsDigital,
            // trusting the setters to have made all channels equal. It gives NaN when there is no
            // setup info, no channel, or a channel of neither torque interface.
            IReadOnlyList<Interfaces.IPWChannel>? channels = null;
            bool isDigital = TorqueIsDigital;
            if (ConfigSetupInfo != null)
            {
                if (isDigital)
                {
                    channels = ConfigSetupInfo.GetChannels(Interfaces.PWChannelType.DigitalTorque, false);
                }
                else
                {
                    channels = ConfigSetupInfo.GetChannels(Interfaces.PWChannelType.AnalogTorque, false);
                }

                if (channels == null || channels.Count == 0)
                {
                    return double.NaN;
                }

                // Both casts are tried because the list was chosen from the digital flag, yet the
                // returned channel's actual interface decides which Span is read.
                Interfaces.IPWDigitalTorqueChannel? digitalTorqueChannel = channels[0] as Interfaces.IPWDigitalTorqueChannel;
                Interfaces.IPWAnalogTorqueChannel? analogTorqueChannel = channels[0] as Interfaces.IPWAnalogTorqueChannel;

                if (digitalTorqueChannel != null)
                {
                    return digitalTorqueChannel.Span;
                }
                else if (analogTorqueChannel != null)
                {
                    return analogTorqueChannel.Span;
                }
                else
                {
                    return double.NaN;
                }
            }

            return double.NaN;
        }

        /// <summary>
        /// NaN is ignored, so the NaN results of GetTorqueSpan can be passed in safely. The request
        /// is stored before dispatch, so it survives even when no channel exists to receive it, and
        /// ReApplyHardwareChannels can use it later.
        /// </summary>
        private void SetTorqueSpan(double value)
        {
            if (double.IsNaN(value))
            {
                return;
            }

            bool hasChanged = false;
            _torqueSpan_Requested = value;
            // The branch follows the requirements, not the channels; with digital requirements
            // only digital channels are written and analog ones are left as they are.
            if (TorqueIsDigital)
            {
                hasChanged = SetTorqueSpanDigital(_torqueSpan_Requested);
            }
            else
            {
                hasChanged = SetTorqueSpanAnalog(_torqueSpan_Requested);
            }

            if (hasChanged)
            {
                NotifyPropertyChanged(nameof(Interfaces.IPWMechanicalConfigSetup.TorqueSpan));
            }
        }

        /// <summary>
        /// Digital spans are not clipped: the request becomes the actual value and goes to each
        /// digital torque channel as is. Any clipping the hardware does comes back as a Span
        /// change, which the digital handler answers under its counter.
        /// </summary>
        private bool SetTorqueSpanDigital(double span_Requested)
        {
            bool hasChanged = false;
            if (ConfigSetupInfo != null)
            {
                IReadOnlyList<Interfaces.IPWChannel> digitalTorqueChannels = ConfigSetupInfo.GetChannels(Interfaces.PWChannelType.DigitalTorque, false);
                // With no digital channels the actual span keeps its previous value and nothing is
                // notified.
                if (digitalTorqueChannels.Count <= 0)
                {
                    return hasChanged;
                }

                _torqueSpan_Actual = span_Requested;
                
                foreach (Interfaces.IPWDigitalTorqueChannel digitalTorqueChannel in digitalTorqueChannels)
                {
                    if (digitalTorqueChannel.Span != _torqueSpan_Actual)
                    {
                        hasChanged = true;
                        digitalTorqueChannel.Span = _torqueSpan_Actual;
                    }
                }
            }
            return hasChanged;
        }

        /// <summary>
        /// Analog spans are clipped to a value that all channels' available spans share within the
        /// allowed percentage, and that one value is written to every channel so they stay in sync.
        /// </summary>
        private bool SetTorqueSpanAnalog(double span_Requested)
        {
            bool hasChanged = false;
            if (ConfigSetupInfo != null)
            {
                IReadOnlyList<Interfaces.IPWChannel> analogTorqueChannels = ConfigSetupInfo.GetChannels(Interfaces.PWChannelType.AnalogTorque, false);
                if (analogTorqueChannels.Count <= 0)
                {
                    return hasChanged;
                }

                // The request itself is kept; only the actual value is clipped, so when the
                // available spans change later the original request can be clipped again.
                _torqueSpan_Actual = ChannelHelper.ClipToListValue(span_Requested, GetOverlappingTorqueSpans(analogTorqueChannels));

                foreach (Interfaces.IPWAnalogTorqueChannel analogTorqueChannel in analogTorqueChannels)
                {
                    // Writing a channel's Span raises its Span change, which the analog handler
                    // answers by re-applying the request; that comes back here with the same value
                    // and stops, because no channel then differs.
                    if (analogTorqueChannel.Span != _torqueSpan_Actual)
                    {
                        hasChanged = true;
                        analogTorqueChannel.Span = _torqueSpan_Actual;
                    }
                }
            }
            return hasChanged;
        }

        /// <summary>
        /// Gets overlapping torque spans from the channels, allowing for a certain span to be overlapping.
        /// </summary>
        /// <param name="channels">The torque channels to examine, which must be analog torque channels.</param>
        private IReadOnlyList<double>? GetOverlappingTorqueSpans(IReadOnlyList<Interfaces.IPWChannel>? channels)
        {
            if (channels == null)
            {
                return null;
            }

            IReadOnlyList<double>? overlappingSpans = null;
            foreach (Interfaces.IPWChannel channel in channels)
            {
                IReadOnlyList<double>? spans = (channel as Interfaces.IPWAnalogTorqueChannel)?.AvailableSpans;
                overlappingSpans = ChannelHelper.GetOverlappingValues(overlappingSpans, spans, ALLOWED_SPAN_DIFFERENCE_PERCENTAGE);
            }

            return overlappingSpans;
        }


        /// <summary>
        /// Same as GetTorqueSpan for the speed side: the first speed channel's span, or NaN when
        /// there is none.
        /// </summary>
        private double GetSpeedSpan()
        {
            bool isDigital = SpeedIsDigital;
            if (ConfigSetupInfo != null)
            {
                IReadOnlyList<Interfaces.IPWChannel>? channels = null;
                if (isDigital)
                {
                    channels = ConfigSetupInfo.GetChannels(Interfaces.PWChannelType.DigitalSpeed, false);
                }
                else
                {
                    channels = ConfigSetupInfo.GetChannels(Interfaces.PWChannelType.AnalogSpeed, false);
                }

                if (channels == null || channels.Count == 0)
                {
                    return double.NaN;
                }

                Interfaces.IPWDigitalSpeedChannel? digitalSpeedChannel = channels[0] as Interfaces.IPWDigitalSpeedChannel;
                Interfaces.IPWAnalogSpeedChannel? analogSpeedChannel = channels[0] as Interfaces.IPWAnalogSpeedChannel;

                if (digitalSpeedChannel != null)
                {
                    return digitalSpeedChannel.Span;
                }
                else if (analogSpeedChannel != null)
                {
                    return analogSpeedChannel.Span;
                }
                else
                {
                    return double.NaN;
                }
            }

            return double.NaN;
        }
        /// <summary>
        /// Same steps as SetTorqueSpan: NaN is ignored, the request is stored first, and the
        /// digital or analog path is chosen from the requirements.
        /// </summary>
        private void SetSpeedSpan(double value)
        {
            if (double.IsNaN(value))
            {
                return;
            }

            bool hasChanged = false;
            _speedSpan_Requested = value;
            if (SpeedIsDigital)
            {
                hasChanged = SetSpeedSpanDigital(_speedSpan_Requested);
            }
            else
            {
                hasChanged = SetSpeedSpanAnalog(_speedSpan_Requested);
            }

            if (hasChanged)
            {
                NotifyPropertyChanged(nameof(Interfaces.IPWMechanicalConfigSetup.SpeedSpan));
            }
        }
        /// <summary>
        /// Digital speed channels get the request unchanged as their span; the digital speed
        /// handler deals with any value the hardware changes it to.
        /// </summary>
        private bool SetSpeedSpanDigital(double span_Requested)
        {
            bool hasChanged = false;
            if (ConfigSetupInfo != null)
            {
                IReadOnlyList<Interfaces.IPWChannel> digitalSpeedChannels = ConfigSetupInfo.GetChannels(Interfaces.PWChannelType.DigitalSpeed, false);
                if (digitalSpeedChannels.Count <= 0)
                {
                    return hasChanged;
                }

                _speedSpan_Actual = span_Requested;

                foreach (Interfaces.IPWDigitalSpeedChannel digitalSpeedChannel in digitalSpeedChannels)
                {
                    if (digitalSpeedChannel.Span != _speedSpan_Actual)
                    {
                        hasChanged = true;
                        digitalSpeedChannel.Span = _speedSpan_Actual;
                    }
                }
            }
            return hasChanged;
        }
        /// <summary>
        /// Analog speed spans are clipped to the spans all analog speed channels share within the
        /// allowed percentage, then written to each channel that differs.
        /// </summary>
        private bool SetSpeedSpanAnalog(double span_Requested)
        {
            bool hasChanged = false;
            if (ConfigSetupInfo != null)
            {
                IReadOnlyList<Interfaces.IPWChannel> analogSpeedChannels = ConfigSetupInfo.GetChannels(Interfaces.PWChannelType.AnalogSpeed, false);
                if (analogSpeedChannels.Count <= 0)
                {
                    return hasChanged;
                }

                _speedSpan_Actual = ChannelHelper.ClipToListValue(span_Requested, GetOverlappingSpeedSpans(analogSpeedChannels));

                foreach (Interfaces.IPWAnalogSpeedChannel analogSpeedChannel in analogSpeedChannels)
                {
                    if (analogSpeedChannel.Span != _speedSpan_Actual)
                    {
                        hasChanged = true;
                        analogSpeedChannel.Span = _speedSpan_Actual;
                    }
                }
            }
            return hasChanged;
        }

        /// <summary>
        /// Gets overlapping speed spans from the channels, allowing for a certain span to be overlapping.
        /// </summary>
        /// <param name="channels">The speed channels to examine, which must be analog speed channels.</param>
        private IReadOnlyList<double>? GetOverlappingSpeedSpans(IReadOnlyList<Interfaces.IPWChannel>? channels)
        {
            if (channels == null)
            {
                return null;
            }

            IReadOnlyList<double>? overlappingSpans = null;
            foreach (Interfaces.IPWChannel channel in channels)
            {
                IReadOnlyList<double>? spans = (channel as Interfaces.IPWAnalogSpeedChannel)?.AvailableSpans;
                overlappingSpans = ChannelHelper.GetOverlappingValues(overlappingSpans, spans, ALLOWED_SPAN_DIFFERENCE_PERCENTAGE);
            }

            return overlappingSpans;
        }

        #endregion Range

        
        #region Filter

        /// <summary>
        /// Digital speed has no filter, so the getter is false there whatever the stored flag says;
        /// the setter still stores the flag and writes only analog channels.
        /// </summary>
        bool Interfaces.IPWMechanicalConfigSetup.SpeedFilterEnabled
        {
            get => !SpeedIsDigital && IsSpeedFilterEnabled();
            set => SetSpeedFilterEnabled(value);
        }

        double Interfaces.IPWMechanicalConfigSetup.SpeedFilterFrequency
        {
            get
            {
                // The request and actual fields start as NaN, so the first read on an analog side
                // takes over the first channel's frequency as both values; later reads return the
                // cached actual value.
                if (!SpeedIsDigital) // Digital without MechanicalConfigSetup would otherwise be considered analog, which is wrong.
                {
                    if (double.IsNaN(_speedFilterFrequency_Actual) && double.IsNaN(_speedFilterFrequency_Requested))
                    {
                        _speedFilterFrequency_Actual = GetSpeedFilterFrequency();
                        _speedFilterFrequency_Requested = _speedFilterFrequency_Actual;
                    }
                    return _speedFilterFrequency_Actual;
                }
                else
                {
                    return double.NaN;
                }
            }
            set => SetSpeedFilterFrequency(value);
        }

        /// <summary>
        /// Digital speed returns a new empty list on each read and leaves the cache alone; the
        /// analog list is computed once and replaced only when a channel reports new available
        /// frequencies.
        /// </summary>
        private IReadOnlyList<double> AvailableSpeedFilterFrequencies
        {
            get
            {
                if (SpeedIsDigital)
                {
                    // Because this list is empty, SetSpeedFilterFrequency would clip against an
                    // empty list, but on a digital side it already returns earlier when there are
                    // no analog speed channels.
                    return new List<double>(); // Digital without MechanicalConfigSetup would otherwise be considered analog, which is wrong.
                }
                else
                {
                    if (_speedFilterFrequencies == null)
                    {
                        _speedFilterFrequencies = GetSupportedSpeedFilterFrequencies();
                    }
                    return _speedFilterFrequencies;
                }
            }
        }
        /// <summary>
        /// The interface exposes the same cached list that SetSpeedFilterFrequency clips against,
        /// so the choices shown match what can be applied.
        /// </summary>
        IReadOnlyList<double> Interfaces.IPWMechanicalConfigSetup.AvailableSpeedFilterFrequencies => AvailableSpeedFilterFrequencies;


        /// <summary>
        /// Same rule as SpeedFilterEnabled: a digital torque side always reads false.
        /// </summary>
        bool Interfaces.IPWMechanicalConfigSetup.TorqueFilterEnabled
        {
            get => !TorqueIsDigital && IsTorqueFilterEnabled();
            set => SetTorqueFilterEnabled(value);
        }

        double Interfaces.IPWMechanicalConfigSetup.TorqueFilterFrequency
        {
            
            // Same lazy read as the speed filter frequency: taken once from the first analog
            // torque channel while both fields are NaN, and NaN on a digital torque side.
            get
            {
                if (!TorqueIsDigital) // Digital without MechanicalConfigSetup would otherwise be considered analog, which is wrong.
                {
                    if (double.IsNaN(_torqueFilterFrequency_Actual) && double.IsNaN(_torqueFilterFrequency_Requested))
                    {
                        _torqueFilterFrequency_Actual = GetTorqueFilterFrequency();
                        _torqueFilterFrequency_Requested = _torqueFilterFrequency_Actual;
                    }
                    return _torqueFilterFrequency_Actual;
                }
                else
                {
                    return double.NaN;
                }
            }
            set => SetTorqueFilterFrequency(value);
        }

        /// <summary>
        /// Empty for digital torque; otherwise the cached intersection of the frequencies that all
        /// analog torque channels support.
        /// </summary>
        private IReadOnlyList<double> AvailableTorqueFilterFrequencies
        {
            get
            {
                if (TorqueIsDigital)
                {
                    return new List<double>(); // Digital without MechanicalConfigSetup would otherwise be considered analog, which is wrong.
                }
                else
                {
                    if (_torqueFilterFrequencies == null)
                    {
                        _torqueFilterFrequencies = GetSupportedTorqueFilterFrequencies();
                    }
                    return _torqueFilterFrequencies;
                }
            }
        }
        IReadOnlyList<double> Interfaces.IPWMechanicalConfigSetup.AvailableTorqueFilterFrequencies => AvailableTorqueFilterFrequencies;


        /// <summary>
        /// Gets a value indicating whether the speed's filter is enabled.
        /// </summary>
        private bool IsSpeedFilterEnabled()
        {
            // Even if enabled, a channel whose actual filter type is NoFilter counts as not filtering.
            bool enabled = _speedFilterEnabled;
            // Only the first channel's type is checked; the Default returned when there is no
            // channel does not clear the flag, so the stored value is reported then.
            Interfaces.PWFilterTypes filterType = GetSpeedFilterType();
            if (filterType == Interfaces.PWFilterTypes.NoFilter)
            {
                enabled = false;
            }
            return enabled;
        }

        /// <summary>
        /// Gets a value indicating whether the torque's filter is enabled.
        /// </summary>
        private bool IsTorqueFilterEnabled()
        {
            // See comment in IsSpeedFilterEnabled() above.
            bool enabled = _torqueFilterEnabled;
            // A stored true with a first channel set to NoFilter reads as false, for example after
            // a channel was replaced and came up unfiltered.
            Interfaces.PWFilterTypes filterType = GetTorqueFilterType();
            if (filterType == Interfaces.PWFilterTypes.NoFilter)
            {
                enabled = false;
            }
            return enabled;
        }

        /// <summary>
        /// Sets a value indicating whether the speed's filter is enabled.
        /// </summary>
        private void SetSpeedFilterEnabled(bool value)
        {
            // We just set the value.
            // Unlike in IsSpeedFilterEnabled(), we don't check whether the filter is at all available.
            _speedFilterEnabled = value;
            // Enabled maps to NotchFilter and disabled to NoFilter; no other filter type is ever
            // written here.
            Interfaces.PWFilterTypes filterType = Interfaces.PWFilterTypes.NoFilter;
            if (value)
            {
                filterType = Interfaces.PWFilterTypes.NotchFilter;
            }

            bool hasChanged = false;
            if (ConfigSetupInfo != null)
            {
                IReadOnlyList<Interfaces.IPWChannel> analogSpeedChannels = ConfigSetupInfo.GetChannels(Interfaces.PWChannelType.AnalogSpeed, false);
                // The change is judged from the first channel alone, yet every channel is written
                // below, so channels that differ from the first are corrected without a
                // notification.
                hasChanged = analogSpeedChannels.Count > 0 && analogSpeedChannels[0].FilterType != filterType;

                foreach (Interfaces.IPWAnalogSpeedChannel analogSpeedChannel in analogSpeedChannels)
                {
                    // The handler is detached while FilterType is written and attached again
                    // afterwards, so events raised by the write are not handled here. Re-hooking
                    // also rebuilds the speed sensor list, raising SpeedSensors once per channel.
                    UnhookSpeedChannel(analogSpeedChannel);
                    analogSpeedChannel.FilterType = filterType;
                    HookSpeedChannel(analogSpeedChannel);
                }
            }

            if (hasChanged)
            {
                NotifyPropertyChanged(nameof(Interfaces.IPWMechanicalConfigSetup.SpeedFilterEnabled));
            }
        }

        /// <summary>
        /// Sets a value indicating whether the torque's filter is enabled.
        /// </summary>
        private void SetTorqueFilterEnabled(bool value)
        {
            // See comment in SetSpeedFilterEnabled() above.
            _torqueFilterEnabled = value;
            Interfaces.PWFilterTypes filterType = Interfaces.PWFilterTypes.NoFilter;
            if (value)
            {
                filterType = Interfaces.PWFilterTypes.NotchFilter;
            }

            bool hasChanged = false;
            if (ConfigSetupInfo != null)
            {
                IReadOnlyList<Interfaces.IPWChannel> analogTorqueChannels = ConfigSetupInfo.GetChannels(Interfaces.PWChannelType.AnalogTorque, false);
                hasChanged = analogTorqueChannels.Count > 0 && analogTorqueChannels[0].FilterType != filterType;

                foreach (Interfaces.IPWAnalogTorqueChannel analogTorqueChannel in analogTorqueChannels)
                {
                    UnhookTorqueChannel(analogTorqueChannel);
                    analogTorqueChannel.FilterType = filterType;
                    HookTorqueChannel(analogTorqueChannel);
                }
            }

            if (hasChanged)
            {
                NotifyPropertyChanged(nameof(Interfaces.IPWMechanicalConfigSetup.TorqueFilterEnabled));
            }
        }


        /// <summary>
        /// Gets the speed's filter type.
        /// </summary>
        private Interfaces.PWFilterTypes GetSpeedFilterType()
        {
            // Reads the first analog speed channel's filter type; Default stands for no setup
            // info, no channel, or a first entry that is not an analog speed channel.
            if (ConfigSetupInfo == null)
            {
                return Interfaces.PWFilterTypes.Default;
            }
            else
            {
                IReadOnlyList<Interfaces.IPWChannel> channels = ConfigSetupInfo.GetChannels(Interfaces.PWChannelType.AnalogSpeed, false);
                if (channels.Count <= 0)
                {
                    return Interfaces.PWFilterTypes.Default;
                }

                if (channels[0] is not Interfaces.IPWAnalogSpeedChannel firstChannel)
                {
                    return Interfaces.PWFilterTypes.Default;
                }

                return firstChannel.FilterType;
            }
        }

        /// <summary>
        /// Gets the torque filter.
        /// </summary>
        private Interfaces.PWFilterTypes GetTorqueFilterType()
        {
            // Torque counterpart of GetSpeedFilterType, with the same Default cases.
            if (ConfigSetupInfo == null)
            {
                return Interfaces.PWFilterTypes.Default;
            }
            else
            {
                IReadOnlyList<Interfaces.IPWChannel> channels = ConfigSetupInfo.GetChannels(Interfaces.PWChannelType.AnalogTorque, false);
                if (channels.Count <= 0)
                {
                    return Interfaces.PWFilterTypes.Default;
                }

                if (channels[0] is not Interfaces.IPWAnalogTorqueChannel firstChannel)
                {
                    return Interfaces.PWFilterTypes.Default;
                }

                return firstChannel.FilterType;
            }
        }

        /// <summary>
        /// Gets the speed's filter frequency.
        /// </summary>
        private double GetSpeedFilterFrequency()
        {
            // Gives the first analog speed channel's filter frequency, or NaN when it cannot be
            // read; SetSpeedFilterFrequency ignores that NaN.
            if (ConfigSetupInfo == null)
            {
                return double.NaN;
            }
            else
            {
                IReadOnlyList<Interfaces.IPWChannel> channels = ConfigSetupInfo.GetChannels(Interfaces.PWChannelType.AnalogSpeed, false);
                if (channels.Count <= 0)
                {
                    return double.NaN;
                }

                if (channels[0] is not Interfaces.IPWAnalogSpeedChannel firstChannel)
                {
                    return double.NaN;
                }

                return firstChannel.FilterFrequency;
            }
        }

        /// <summary>
        /// Gets the torque's filter frequency.
        /// </summary>
        private double GetTorqueFilterFrequency()
        {
            // Torque counterpart of GetSpeedFilterFrequency, returning NaN in the same cases.
            if (ConfigSetupInfo == null)
            {
                return double.NaN;
            }
            else
            {
                IReadOnlyList<Interfaces.IPWChannel> channels = ConfigSetupInfo.GetChannels(Interfaces.PWChannelType.AnalogTorque, false);
                if (channels.Count <= 0)
                {
                    return double.NaN;
                }

                if (channels[0] is not Interfaces.IPWAnalogTorqueChannel firstChannel)
                {
                    return double.NaN;
                }

                return firstChannel.FilterFrequency;
            }
        }


        /// <summary>
        /// Sets the speed's filter frequency using the currently supported filter frequencies from MU capabilities and possible settings.
        /// </summary>
        private void SetSpeedFilterFrequency(double value)
        {
            // NaN leaves everything as it is, which is how a never-set request is skipped when it
            // is re-applied.
            if (double.IsNaN(value))
            {
                return;
            }

            bool hasChanged = false;
            // The request is kept unclipped; only the actual value is clipped, so it can be
            // clipped again when the list of available frequencies changes.
            _speedFilterFrequency_Requested = value;
            if (ConfigSetupInfo != null)
            {
                IReadOnlyList<Interfaces.IPWChannel> speedChannelsList = ConfigSetupInfo.GetChannels(Interfaces.PWChannelType.AnalogSpeed, false);
                if (speedChannelsList.Count <= 0)
                {
                    // Without analog speed channels the method returns before clipping, so the
                    // actual frequency keeps its last value and nothing is notified.
                    return;
                }

                // The clip uses the cached intersection of all channels' frequencies, so one value
                // that every channel accepts is written to all of them.
                _speedFilterFrequency_Actual = ChannelHelper.ClipToListValue(_speedFilterFrequency_Requested, AvailableSpeedFilterFrequencies);
            
                foreach (Interfaces.IPWAnalogSpeedChannel speedChannel in speedChannelsList)
                {
                    if (speedChannel.FilterFrequency != _speedFilterFrequency_Actual)
                    {
                        hasChanged = true;
                        speedChannel.FilterFrequency = _speedFilterFrequency_Actual;
                    }
                }
            }

            if (hasChanged)
            {
                NotifyPropertyChanged(nameof(Interfaces.IPWMechanicalConfigSetup.SpeedFilterFrequency));
            }
        }

        /// <summary>
        /// Sets the torque's filter frequency using the currently supported filter frequencies from MU capabilities and possible settings.
        /// </summary>
        private void SetTorqueFilterFrequency(double value)
        {
            // Same steps as SetSpeedFilterFrequency for the analog torque channels and the torque
            // fields.
            if (double.IsNaN(value))
            {
                return;
            }

            bool hasChanged = false;
            _torqueFilterFrequency_Requested = value;
            if (ConfigSetupInfo != null)
            {
                IReadOnlyList<Interfaces.IPWChannel> torqueChannelsList = ConfigSetupInfo.GetChannels(Interfaces.PWChannelType.AnalogTorque, false);
                if (torqueChannelsList.Count <= 0)
                {
                    return;
                }

                _torqueFilterFrequency_Actual = ChannelHelper.ClipToListValue(_torqueFilterFrequency_Requested, AvailableTorqueFilterFrequencies);

                foreach (Interfaces.IPWAnalogTorqueChannel torqueChannel in torqueChannelsList)
                {
                    if (torqueChannel.FilterFrequency != _torqueFilterFrequency_Actual)
                    {
                        hasChanged = true;
                        torqueChannel.FilterFrequency = _torqueFilterFrequency_Actual;
                    }
                }
            }

            if (hasChanged)
            {
                NotifyPropertyChanged(nameof(Interfaces.IPWMechanicalConfigSetup.TorqueFilterFrequency));
            }
        }

        /// <summary>
        /// Gets the supported speed filter frequency and may also refresh this instance's list.
        /// The supported list is only valid after having configured the ConfigSetupInfo.
        /// </summary>
        private List<double> GetSupportedSpeedFilterFrequencies()
        {
            if (ConfigSetupInfo == null)
            {
                return new List<double>();
            }

            // Supported filter frequencies for all speed channels.
            IReadOnlyList<Interfaces.IPWChannel> channels = ConfigSetupInfo.GetChannels(Interfaces.PWChannelType.AnalogSpeed, false);
            return GetAllSupportedFilterFrequencies(channels);
        }

        /// <summary>
        /// Gets the supported torque filter frequency and may also refresh this instance's list.
        /// The supported list is only valid after having configured the ConfigSetupInfo.
        /// </summary>
        private List<double> GetSupportedTorqueFilterFrequencies()
        {
            if (ConfigSetupInfo == null)
            {
                return new List<double>();
            }

            // Supported filter frequencies for all torque channels.
            IReadOnlyList<Interfaces.IPWChannel> channels = ConfigSetupInfo.GetChannels(Interfaces.PWChannelType.AnalogTorque, false);
            return GetAllSupportedFilterFrequencies(channels);
        }

        /// <summary>
        /// Gets the supported filter frequency and may also refresh this instance's list.
        /// Available filter frequencies are such that are possible for all channels.
        /// </summary>
        private List<double> GetAllSupportedFilterFrequencies(IReadOnlyList<Interfaces.IPWChannel> channels)
        {
            List<double> supportedFilterFrequencies = new List<double>();
            if (channels.Count <= 0)
            {
                return supportedFilterFrequencies;
            }

            supportedFilterFrequencies.AddRange(channels[0].AvailableFilterFrequencies);

            // Take all filter frequencies that are supported by all channels.
            for (int i = 1; i < channels.Count; i++)
            {
                List<double> availableFilterFrequencies_new = new List<double>(channels[i].AvailableFilterFrequencies);
                // Each pass builds a new list, so the result never aliases a channel's own
                // AvailableFilterFrequencies.
                supportedFilterFrequencies = new List<double>(supportedFilterFrequencies.Intersect(availableFilterFrequencies_new));
            }

            return supportedFilterFrequencies;
        }

        #endregion Filter


        #region ReferencePulse

        /// <summary>
        /// Holds a reference-pulse setting loaded from a stream until ReApplyHardwareChannels
        /// replays it onto valid channels; it is then set back to null so it is applied once.
        /// </summary>
        private bool? _loadedUseReferencePulse;
        /// <summary>
        /// Stores the value and writes it to each digital speed channel now; the stored copy covers
        /// channels that appear only after hardware changes.
        /// </summary>
        private void SetUseReferencePulse(bool useReference)
        {
            _loadedUseReferencePulse = useReference;
            if (ConfigSetupInfo != null)
            {
                IReadOnlyList<Interfaces.IPWChannel> digitalSpeedChannels = ConfigSetupInfo.GetChannels(Interfaces.PWChannelType.DigitalSpeed, false);
                foreach (Interfaces.IPWDigitalSpeedChannel digitalSpeedChannel in digitalSpeedChannels)
                {
                    digitalSpeedChannel.UseReferencePulse = _loadedUseReferencePulse.Value;
                }
            }
        }

        /// <summary>
        /// Loaded invert-reference-pulse setting, kept and replayed like the use-reference-pulse
        /// value.
        /// </summary>
        private bool? _loadedInvertReferencePulse;
        private void SetInvertReferencePulse(bool invertReferencePulse)
        {
            _loadedInvertReferencePulse = invertReferencePulse;
            if (ConfigSetupInfo != null)
            {
                IReadOnlyList<Interfaces.IPWChannel> digitalSpeedChannels = ConfigSetupInfo.GetChannels(Interfaces.PWChannelType.DigitalSpeed, false);
                foreach (Interfaces.IPWDigitalSpeedChannel digitalSpeedChannel in digitalSpeedChannels)
                {
                    digitalSpeedChannel.InvertReferencePulse = _loadedInvertReferencePulse.Value;
                }
            }
        }

        /// <summary>
        /// Loaded reference pulse angle offset; a NaN read from a stream that has the key is still
        /// stored and written as is, since there is no NaN check here.
        /// </summary>
        private double? _loadedReferencePulseAngleOffset;
        private void SetReferencePulseAngleOffset(double referencePulseAngleOffset)
        {
            _loadedReferencePulseAngleOffset = referencePulseAngleOffset;
            if (ConfigSetupInfo != null)
            {
                IReadOnlyList<Interfaces.IPWChannel> digitalSpeedChannels = ConfigSetupInfo.GetChannels(Interfaces.PWChannelType.DigitalSpeed, false);
                foreach (Interfaces.IPWDigitalSpeedChannel digitalSpeedChannel in digitalSpeedChannels)
                {
                    digitalSpeedChannel.ReferencePulseAngleOffset = _loadedReferencePulseAngleOffset.Value;
                }
            }
        }

        #endregion ReferencePulse


        #region Inverting

        /// <summary>
        /// Loaded torque inversion; unlike the reference pulse settings it is written to both
        /// digital and analog torque channels.
        /// </summary>
        private bool? _loadedInvertTorque;
        /// <summary>
        /// Writes the same inversion to every torque channel of either kind, so digital and analog
        /// channels agree even when the requirements select only one kind.
        /// </summary>
        private void SetInvertTorque(bool invertTorque)
        {
            _loadedInvertTorque = invertTorque;
            if (ConfigSetupInfo != null)
            {
                IReadOnlyList<Interfaces.IPWChannel> digitalTorqueChannels = ConfigSetupInfo.GetChannels(Interfaces.PWChannelType.DigitalTorque, false);
                foreach (Interfaces.IPWDigitalTorqueChannel digitalTorqueChannel in digitalTorqueChannels)
                {
                    digitalTorqueChannel.InvertTorque = _loadedInvertTorque.Value;
                }
                IReadOnlyList<Interfaces.IPWChannel> analogTorqueChannels = ConfigSetupInfo.GetChannels(Interfaces.PWChannelType.AnalogTorque, false);
                foreach (Interfaces.IPWAnalogTorqueChannel analogTorqueChannel in analogTorqueChannels)
                {
                    analogTorqueChannel.InvertTorque = _loadedInvertTorque.Value;
                }
            }
        }

        private bool? _loadedInvertSpeed;
        /// <summary>
        /// Speed counterpart of SetInvertTorque, covering both digital and analog speed channels.
        /// </summary>
        private void SetInvertSpeed(bool invertSpeed)
        {
            _loadedInvertSpeed = invertSpeed;
            if (ConfigSetupInfo != null)
            {
                IReadOnlyList<Interfaces.IPWChannel> digitalSpeedChannels = ConfigSetupInfo.GetChannels(Interfaces.PWChannelType.DigitalSpeed, false);
                foreach (Interfaces.IPWDigitalSpeedChannel digitalSpeedChannel in digitalSpeedChannels)
                {
                    digitalSpeedChannel.InvertSpeed = _loadedInvertSpeed.Value;
                }
                IReadOnlyList<Interfaces.IPWChannel> analogSpeedChannels = ConfigSetupInfo.GetChannels(Interfaces.PWChannelType.AnalogSpeed, false);
                foreach (Interfaces.IPWAnalogSpeedChannel analogSpeedChannel in analogSpeedChannels)
                {
                    analogSpeedChannel.InvertSpeed = _loadedInvertSpeed.Value;
                }
            }
        }

        #endregion Inverting


        #region Minimum Pulse Width

        /// <summary>
        /// Reads return the stored value, not a channel's; the handlers keep the two in step,
        /// pushing the stored value for speed and taking over the channel value for torque.
        /// </summary>
        Interfaces.PWMinimumPulseWidth Interfaces.IPWMechanicalConfigSetup.SpeedMinimumPulseWidth
        {
            get => _speedMinimumPulseWidth;
            set => SetSpeedMinimumPulseWidth(value);
        }

        Interfaces.PWMinimumPulseWidth Interfaces.IPWMechanicalConfigSetup.TorqueMinimumPulseWidth
        {
            get => _torqueMinimumPulseWidth;
            set => SetTorqueMinimumPulseWidth(value);
        }

        /// <summary>
        /// The stored value changes even when no digital speed channel exists, but the notification
        /// fires only when some channel was actually written.
        /// </summary>
        private void SetSpeedMinimumPulseWidth(Interfaces.PWMinimumPulseWidth value)
        {
            bool changedSomething = false;
            _speedMinimumPulseWidth = value;
            if (ConfigSetupInfo != null)
            {
                IReadOnlyList<Interfaces.IPWChannel> digitalSpeedChannels = ConfigSetupInfo.GetChannels(Interfaces.PWChannelType.DigitalSpeed, false);
                if (digitalSpeedChannels.Count <= 0)
                {
                    // Returning here skips the notification, so setting a new speed pulse width
                    // with no digital speed channels changes the field quietly.
                    return;
                }

                foreach (Interfaces.IPWDigitalSpeedChannel digitalSpeedChannel in digitalSpeedChannels)
                {
                    if (digitalSpeedChannel.MinimumPulseWidth != _speedMinimumPulseWidth)
                    {
                        changedSomething = true;
                        digitalSpeedChannel.MinimumPulseWidth = _speedMinimumPulseWidth;
                    }
                }
            }

            if (changedSomething)
            {
                NotifyPropertyChanged(nameof(Interfaces.IPWMechanicalConfigSetup.SpeedMinimumPulseWidth));
            }
        }
        private void SetTorqueMinimumPulseWidth(Interfaces.PWMinimumPulseWidth value)
        {
            // Unlike the speed setter, a change to the stored value alone already counts, so the
            // notification fires even when all channels already held the new value.
            bool changedSomething = _torqueMinimumPulseWidth != value;
            _torqueMinimumPulseWidth = value;
            if (ConfigSetupInfo != null)
            {
                IReadOnlyList<Interfaces.IPWChannel> digitalTorqueChannels = ConfigSetupInfo.GetChannels(Interfaces.PWChannelType.DigitalTorque, false);
                if (digitalTorqueChannels.Count <= 0)
                {
                    // With no digital torque channels this returns before the notification, even
                    // when the stored value did change above.
                    return;
                }

                foreach (Interfaces.IPWDigitalTorqueChannel digitalTorqueChannel in digitalTorqueChannels)
                {
                    if (digitalTorqueChannel.MinimumPulseWidth != _torqueMinimumPulseWidth)
                    {
                        changedSomething = true;
                        digitalTorqueChannel.MinimumPulseWidth = _torqueMinimumPulseWidth;
                    }
                }
            }

            if (changedSomething)
            {
                NotifyPropertyChanged(nameof(Interfaces.IPWMechanicalConfigSetup.TorqueMinimumPulseWidth));
            }
        }

        #endregion Minimum Pulse Width
        

        #region Measuring Settings

        /// <summary>
        /// Cached list of torque sensor names; null until first read or until a channel is hooked.
        /// It stays null when there is no setup info.
        /// </summary>
        private IReadOnlyList<string>? _torqueSensors;
        IReadOnlyList<string> Interfaces.IPWMechanicalConfigSetup.TorqueSensors
        {
            get
            {
                if (_torqueSensors == null)
                {
                    UpdateTorqueSensors();
                }
                return _torqueSensors!;
            }
        }
        /// <summary>
        /// Rebuilds the list from the digital torque channels followed by the analog ones, so each
        /// position matches a channel slot. It notifies whenever setup info exists, even if the
        /// names are the same.
        /// </summary>
        private void UpdateTorqueSensors()
        {
            bool changedSomething = false;
            if (ConfigSetupInfo != null)
            {
                List<string> all = new List<string>();

                // This call passes true where the rest of the class passes false; the loop handles
                // null entries, and each one becomes an empty name so later positions do not
                // shift.
                IReadOnlyList<Interfaces.IPWChannel> channels = ConfigSetupInfo.GetChannels(Interfaces.PWChannelType.DigitalTorque, true);
                foreach (Interfaces.IPWDigitalTorqueChannel? digitalTorqueChannel in channels)
                {
                    if (digitalTorqueChannel != null)
                    {
                        all.Add(digitalTorqueChannel.Sensor);
                    }
                    else
                    {
                        all.Add(string.Empty);
                    }
                }

                channels = ConfigSetupInfo.GetChannels(Interfaces.PWChannelType.AnalogTorque, true);
                foreach (Interfaces.IPWAnalogTorqueChannel? analogTorqueChannel in channels)
                {
                    if (analogTorqueChannel != null)
                    {
                        all.Add(analogTorqueChannel.Sensor);
                    }
                    else
                    {
                        all.Add(string.Empty);
                    }
                }
                _torqueSensors = all;
                changedSomething = true;
            }

            if (changedSomething)
            {
                NotifyPropertyChanged(nameof(Interfaces.IPWMechanicalConfigSetup.TorqueSensors));
            }
        }
        /// <summary>
        /// For each digital torque channel, picks the shortest available measuring time that is at
        /// least one over the sensor's zero sensitivity. For example, zero sensitivity 10 gives
        /// 0.1, and from [0.5, 0.05, 0.2], sorted to [0.05, 0.2, 0.5], it picks 0.2. If none is
        /// long enough the channel keeps its time.
        /// </summary>
        private void SetMeasuringTimeBasedOnSensor()
        {
            // When changing~/~selecting a new MU, etc., it happens that this method is called unintentedly while restoring settings, etc.
            if (Perception.Common.UpdatePerformanceManager.CurrentAction != Perception.Common.UpdatePerformanceManager.Action.None)
            {
                return;
            }

            if (ConfigSetupInfo == null)
            {
                return;
            }

            IReadOnlyList<Interfaces.IPWChannel> channels = ConfigSetupInfo.GetChannels(Interfaces.PWChannelType.DigitalTorque, false);
            if (channels.Count <= 0)
            {
                return;
            }

            foreach (Interfaces.IPWDigitalTorqueChannel? channel in channels)
            {
                // A channel without a sensor ends the whole method, so channels after it in the
                // list are not adjusted either.
                if (channel == null || string.IsNullOrEmpty(channel.Sensor))
                {
                    return;
                }

                double zeroSensitivity = double.NaN;
                // The sensor is looked up by its unique name; only a sensor of the concrete Sensor
                // type can report zero sensitivity, otherwise it stays NaN and this channel is
                // skipped.
                PerceptionCommon.ISensor? sensor = Perception.SensorManagement.SensorManager.Instance.GetSensorByUniqueName(channel.Sensor);
                if (sensor != null && sensor is Perception.SensorManagement.Sensor sensorEx)
                {
                    sensorEx.GetZeroSensitivity(out double _, out zeroSensitivity);
                }
                if (!double.IsNaN(zeroSensitivity))
                {
                    // A zero sensitivity of 0 gives positive infinity, which no measuring time
                    // meets, so the channel keeps its time.
                    double minimumMeasuringTime = 1.0 / zeroSensitivity; // Ensure to have at least one value of the torque sensor
                    List<double> measuringTimes = channel.AvailableMeasuringTimes.OrderBy(x => x).ToList(); // Sort from lowest to highest
                    for (int i = 0; i < measuringTimes.Count; i++) // Select the first measuring time that meets the minimum.
                    {
                        if (minimumMeasuringTime <= measuringTimes[i])
                        {
                            channel.MeasuringTime = measuringTimes[i];
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adjusts the torque span to the channels' sensor ranges after a change to the sensor.
        /// </summary>
        private void SetTorqueSpanBasedOnSensor()
        {
            // When changing~/~selecting a new MU, etc., it happens that this method is called unintentedly while restoring settings, etc.
            if (Perception.Common.UpdatePerformanceManager.CurrentAction != Perception.Common.UpdatePerformanceManager.Action.None)
            {
                return;
            }

            if (ConfigSetupInfo == null)
            {
                return;
            }

            IReadOnlyList<Interfaces.IPWChannel> channels = ConfigSetupInfo.GetChannels(Interfaces.PWChannelType.DigitalTorque, false);
            if (channels.Count <= 0)
            {
                channels = ConfigSetupInfo.GetChannels(Interfaces.PWChannelType.AnalogTorque, false);
                if (channels.Count <= 0)
                {
                    return;
                }
            }

            // Only ranges in these units are taken into account by GetRangesForSpan; the speed
            // version also accepts "V".
            List<string> acceptedUnits = new List<string>() { "Nm", "RPM", "Hz" };
            GetRangesForSpan(channels, acceptedUnits, out List<double> maximumValues, out List<double> minimumValues);
            // When no range matched the units, the current request and span stay as they are.
            if (maximumValues.Count > 0 && minimumValues.Count > 0)
            {
                // Storing the request here is repeated inside SetTorqueSpan; what counts is that
                // the sensor value replaces the user's earlier request, so later re-applies use
                // it.
                _torqueSpan_Requested = Math.Abs(maximumValues.Max()) + Math.Abs(minimumValues.Min());
                SetTorqueSpan(_torqueSpan_Requested);
            }
        }


        /// <summary>
        /// Cached list of speed sensor names, kept and filled like the torque list.
        /// </summary>
        private IReadOnlyList<string>? _speedSensors;
        IReadOnlyList<string> Interfaces.IPWMechanicalConfigSetup.SpeedSensors
        {
            get
            {
                if (_speedSensors == null)
                {
                    UpdateSpeedSensors();
                }
                return _speedSensors!;
            }
        }
        /// <summary>
        /// Speed counterpart of UpdateTorqueSensors: digital names first, then analog, with an
        /// empty name for each null entry, and a SpeedSensors notification whenever setup info
        /// exists.
        /// </summary>
        private void UpdateSpeedSensors()
        {
            bool changedSomething = false;
            if (ConfigSetupInfo != null)
            {
                List<string> all = new List<string>();

                IReadOnlyList<Interfaces.IPWChannel> channels = ConfigSetupInfo.GetChannels(Interfaces.PWChannelType.DigitalSpeed, true);
                foreach (Interfaces.IPWDigitalSpeedChannel? digitalSpeedChannel in channels)
                {
                    if (digitalSpeedChannel != null)
                    {
                        all.Add(digitalSpeedChannel.Sensor);
                    }
                    else
                    {
                        all.Add(string.Empty);
                    }
                }

                channels = ConfigSetupInfo.GetChannels(Interfaces.PWChannelType.AnalogSpeed, true);
                foreach (Interfaces.IPWAnalogSpeedChannel? analogSpeedChannel in channels)
                {
                    if (analogSpeedChannel != null)
                    {
                        all.Add(analogSpeedChannel.Sensor);
                    }
                    else
                    {
                        all.Add(string.Empty);
                    }
                }

                _speedSensors = all;
                changedSomething = true;
            }

            if (changedSomething)
            {
                NotifyPropertyChanged(nameof(Interfaces.IPWMechanicalConfigSetup.SpeedSensors));
            }
        }
        /// <summary>
        /// Adjusts the speed span to the channels' sensor ranges after a change to the sensor.
        /// </summary>
        private void SetSpeedSpanBasedOnSensor()
        {
            // When changing~/~selecting a new MU, etc., it happens that this method is called unintentedly while restoring settings, etc.
            if (Perception.Common.UpdatePerformanceManager.CurrentAction != Perception.Common.UpdatePerformanceManager.Action.None)
            {
                return;
            }

            if (ConfigSetupInfo == null)
            {
                return;
            }

            // Digital speed channels. If there are none, use the analog speed channels.
            IReadOnlyList<Interfaces.IPWChannel> channels = ConfigSetupInfo.GetChannels(Interfaces.PWChannelType.DigitalSpeed, false);
            if (channels.Count <= 0)
            {
                channels = ConfigSetupInfo.GetChannels(Interfaces.PWChannelType.AnalogSpeed, false);
                if (channels.Count <= 0)
                {
                    return;
                }
            }

            List<string> acceptedUnits = new List<string>() { "Nm", "RPM", "Hz", "V" };
            GetRangesForSpan(channels, acceptedUnits, out List<double> maximumValues, out List<double> minimumValues);
            if (maximumValues.Count > 0 && minimumValues.Count > 0)
            {
                // For example, maxima [3000] and minima [0] give a span of 3000, which
                // SetSpeedSpan then writes as is to digital channels or clips for analog ones.
                _speedSpan_Requested = Math.Abs(maximumValues.Max()) + Math.Abs(minimumValues.Min());
                SetSpeedSpan(_speedSpan_Requested);
            }
        }

        #endregion Measuring Settings


        #region NrPolePairs

        /// <summary>
        /// The nr of pole pairs of the measuring machine to be used for the measuring calculations.
        /// </summary>
        int Interfaces.IPWMechanicalConfigSetup.NrPolePairs
        {
            get => _nrPolePairs;
            // Assigning the same count again is ignored, so only a real change notifies listeners.
            // Values are not checked, so zero or negative counts are stored as given.
            set
            {
                if (_nrPolePairs == value)
                {
                    return; // No change here.
                }

                _nrPolePairs = value;
                NotifyPropertyChanged(nameof(Interfaces.IPWMechanicalConfigSetup.NrPolePairs));
            }
        }

        #endregion NrPolePairs

        #endregion Interface impl


        #region Key value configuration

        /// <summary>
        /// Writes the settings of this setup and of its channels into the given key value pairs.
        /// </summary>
        public override void GetConfig(ref Dictionary<string, string> config)
        {
            // A null dictionary is replaced by a new one, which the ref parameter hands back to
            // the caller.
            if (config == null)
            {
                config = new Dictionary<string, string>();
            }

            string prefix = "IPWMechanicalConfigSetup";
            Interfaces.IPWMechanicalConfigSetup properties = this;
            // Values are read through the interface getters, so digital sides write false for
            // filter enabled and NaN for filter frequency, and unread auto-range states are first
            // loaded from the channels.
            config.SetValue(prefix + ".AutoRangeEnabled_Torque", properties.AutoRangeEnabled_Torque);
            config.SetValue(prefix + ".AutoRangeEnabled_Speed", properties.AutoRangeEnabled_Speed);
            config.SetValue(prefix + ".TorqueSpan", properties.TorqueSpan);
            config.SetValue(prefix + ".TorqueFilterEnabled", properties.TorqueFilterEnabled);
            config.SetValue(prefix + ".TorqueFilterFrequency", properties.TorqueFilterFrequency);
            config.SetValue(prefix + ".SpeedSpan", properties.SpeedSpan);
            config.SetValue(prefix + ".SpeedFilterEnabled", properties.SpeedFilterEnabled);
            config.SetValue(prefix + ".SpeedFilterFrequency", properties.SpeedFilterFrequency);

            // Channel keys start with the channel's UserName, so two channels with the same
            // UserName write to the same keys and the later one wins.
            foreach (Interfaces.IPWAnalogSpeedChannel analogSpeedChannel in properties.GetChannels(Interfaces.PWChannelType.AnalogSpeed))
            {
                config.SetValue(analogSpeedChannel.UserName + ".Sensor", analogSpeedChannel.Sensor);
                config.SetValue(analogSpeedChannel.UserName + ".InvertSpeed", analogSpeedChannel.InvertSpeed);
            }

            foreach (Interfaces.IPWAnalogTorqueChannel analogTorqueChannel in properties.GetChannels(Interfaces.PWChannelType.AnalogTorque))
            {
                config.SetValue(analogTorqueChannel.UserName + ".Sensor", analogTorqueChannel.Sensor);
                config.SetValue(analogTorqueChannel.UserName + ".InvertTorque", analogTorqueChannel.InvertTorque);
            }

            foreach (Interfaces.IPWDigitalSpeedChannel digitalSpeedChannel in properties.GetChannels(Interfaces.PWChannelType.DigitalSpeed))
            {
                config.SetValue(digitalSpeedChannel.UserName + ".Sensor", digitalSpeedChannel.Sensor);
                config.SetValue(digitalSpeedChannel.UserName + ".InvertSpeed", digitalSpeedChannel.InvertSpeed);
                config.SetValue(digitalSpeedChannel.UserName + ".InvertReferencePulse", digitalSpeedChannel.InvertReferencePulse);
                config.SetValue(digitalSpeedChannel.UserName + ".UseReferencePulse", digitalSpeedChannel.UseReferencePulse);
                config.SetValue(digitalSpeedChannel.UserName + ".ReferencePulseAngleOffset", digitalSpeedChannel.ReferencePulseAngleOffset);
                // The pulse width enum is written as its integer value converted to double;
                // SetConfig reverses that with the same casts.
                config.SetValue(digitalSpeedChannel.UserName + ".MinimumPulseWidth", (double)(int)digitalSpeedChannel.MinimumPulseWidth);
            }

            foreach (Interfaces.IPWDigitalTorqueChannel digitalTorqueChannel in properties.GetChannels(Interfaces.PWChannelType.DigitalTorque))
            {
                config.SetValue(digitalTorqueChannel.UserName + ".Sensor", digitalTorqueChannel.Sensor);
                config.SetValue(digitalTorqueChannel.UserName + ".InvertTorque", digitalTorqueChannel.InvertTorque);
                config.SetValue(digitalTorqueChannel.UserName + ".MinimumPulseWidth", (double)(int)digitalTorqueChannel.MinimumPulseWidth);
                config.SetValue(digitalTorqueChannel.UserName + ".MeasuringTime", digitalTorqueChannel.MeasuringTime);
            }
        }

        /// <summary>
        /// Applies the settings of this setup and of its channels from the given key value pairs; missing keys keep the current values.
        /// </summary>
        public override void SetConfig(ref Dictionary<string, string> config)
        {
            // An empty dictionary changes nothing; a null one is not accepted, since Count is read
            // on it directly.
            if (config.Count <= 0)
            {
                return;
            }

            string prefix = "IPWMechanicalConfigSetup";
            Interfaces.IPWMechanicalConfigSetup properties = this;
            // Each lookup falls back to the current value, so a missing key re-applies the present
            // setting. Auto-ranging is applied before the spans, because the analog Span handlers
            // take over a channel's span only while auto-ranging is requested.
            properties.AutoRangeEnabled_Torque = config.GetBoolean(prefix + ".AutoRangeEnabled_Torque", properties.AutoRangeEnabled_Torque);
            properties.AutoRangeEnabled_Speed = config.GetBoolean(prefix + ".AutoRangeEnabled_Speed", properties.AutoRangeEnabled_Speed);
            // The TorqueSpan and SpeedSpan setters reset the digital re-apply counters, so spans
            // set from the dictionary get the full re-apply budget.
            properties.TorqueSpan = config.GetDouble(prefix + ".TorqueSpan", properties.TorqueSpan);
            properties.TorqueFilterEnabled = config.GetBoolean(prefix + ".TorqueFilterEnabled", properties.TorqueFilterEnabled);
            properties.TorqueFilterFrequency = config.GetDouble(prefix + ".TorqueFilterFrequency", properties.TorqueFilterFrequency);
            properties.SpeedSpan = config.GetDouble(prefix + ".SpeedSpan", properties.SpeedSpan);
            properties.SpeedFilterEnabled = config.GetBoolean(prefix + ".SpeedFilterEnabled", properties.SpeedFilterEnabled);
            properties.SpeedFilterFrequency = config.GetDouble(prefix + ".SpeedFilterFrequency", properties.SpeedFilterFrequency);

            // Channel settings go straight to the channels, not through this setup's setters, so
            // the loaded inversion and reference-pulse fields are left untouched.
            foreach (Interfaces.IPWAnalogSpeedChannel analogSpeedChannel in properties.GetChannels(Interfaces.PWChannelType.AnalogSpeed))
            {
                // Setting a new sensor raises the channel's Sensor change, which can recompute the
                // span from the sensor and so override the span applied above, unless an update
                // action is in progress.
                analogSpeedChannel.Sensor = config.GetString(analogSpeedChannel.UserName + ".Sensor", analogSpeedChannel.Sensor);
                analogSpeedChannel.InvertSpeed = config.GetBoolean(analogSpeedChannel.UserName + ".InvertSpeed", analogSpeedChannel.InvertSpeed);
            }

            foreach (Interfaces.IPWAnalogTorqueChannel analogTorqueChannel in properties.GetChannels(Interfaces.PWChannelType.AnalogTorque))
            {
                analogTorqueChannel.Sensor = config.GetString(analogTorqueChannel.UserName + ".Sensor", analogTorqueChannel.Sensor);
                analogTorqueChannel.InvertTorque = config.GetBoolean(analogTorqueChannel.UserName + ".InvertTorque", analogTorqueChannel.InvertTorque);
            }

            foreach (Interfaces.IPWDigitalSpeedChannel digitalSpeedChannel in properties.GetChannels(Interfaces.PWChannelType.DigitalSpeed))
            {
                digitalSpeedChannel.Sensor = config.GetString(digitalSpeedChannel.UserName + ".Sensor", digitalSpeedChannel.Sensor);
                digitalSpeedChannel.InvertSpeed = config.GetBoolean(digitalSpeedChannel.UserName + ".InvertSpeed", digitalSpeedChannel.InvertSpeed);
                digitalSpeedChannel.InvertReferencePulse = config.GetBoolean(digitalSpeedChannel.UserName + ".InvertReferencePulse", digitalSpeedChannel.InvertReferencePulse);
                digitalSpeedChannel.UseReferencePulse = config.GetBoolean(digitalSpeedChannel.UserName + ".UseReferencePulse", digitalSpeedChannel.UseReferencePulse);
                digitalSpeedChannel.ReferencePulseAngleOffset = config.GetDouble(digitalSpeedChannel.UserName + ".ReferencePulseAngleOffset", digitalSpeedChannel.ReferencePulseAngleOffset);
                // The stored double is truncated to int before being cast to the enum, so a value
                // such as 2.0 gives the enum member numbered 2.
                digitalSpeedChannel.MinimumPulseWidth = (Interfaces.PWMinimumPulseWidth)(int)config.GetDouble(digitalSpeedChannel.UserName + ".MinimumPulseWidth", (double)(int)digitalSpeedChannel.MinimumPulseWidth);
            }

            foreach (Interfaces.IPWDigitalTorqueChannel digitalTorqueChannel in properties.GetChannels(Interfaces.PWChannelType.DigitalTorque))
            {
                digitalTorqueChannel.Sensor = config.GetString(digitalTorqueChannel.UserName + ".Sensor", digitalTorqueChannel.Sensor);
                digitalTorqueChannel.InvertTorque = config.GetBoolean(digitalTorqueChannel.UserName + ".InvertTorque", digitalTorqueChannel.InvertTorque);
                digitalTorqueChannel.MinimumPulseWidth = (Interfaces.PWMinimumPulseWidth)(int)config.GetDouble(digitalTorqueChannel.UserName + ".MinimumPulseWidth", (double)(int)digitalTorqueChannel.MinimumPulseWidth);
                // The measuring time is set after the sensor, so a value in the dictionary takes
                // precedence over one the sensor handler might choose from the zero sensitivity.
                digitalTorqueChannel.MeasuringTime = config.GetDouble(digitalTorqueChannel.UserName + ".MeasuringTime", digitalTorqueChannel.MeasuringTime);
            }
            // Removes the entries this setup understands, so a caller can tell which keys were
            // left unused.
            Interfaces.ConfigViaKeyValuePairsExtensions.RemoveHandledEntries(this, config);
        }

        #endregion Key value configuration


        #region Cached variables

        /// <summary>
        /// Only a digital-speed mechanical method provides a pole pair count; for any other method
        /// the current count is kept.
        /// </summary>
        internal override void SetMeasurementMethod(Interfaces.IPWMeasurementMethod measurementMethod)
        {
            base.SetMeasurementMethod(measurementMethod);

            if (measurementMethod is Interfaces.IPWMechanicalMeasurementMethodDigitalSpeed mechanicalMeasurementMethodDigitalSpeed)
            {
                ((Interfaces.IPWMechanicalConfigSetup)this).NrPolePairs = mechanicalMeasurementMethodDigitalSpeed.NrPolePairs;
            }
        }

        #endregion Cached variables


        /// <summary>
        /// Replays every stored request onto the current channels after hardware changed.
        /// Auto-ranging comes first so the span logic sees the right mode, spans follow, then
        /// filter frequencies and after them filter types, matching the order of the
        /// FilterFrequency handlers; the filter capability is refreshed last.
        /// </summary>
        protected override void ReApplyHardwareChannels()
        {
            SetAutoRangeEnabledSpeed(_autoRange_Requested_Speed); // Reset to our last setting. It may not be a kept setting if the channel is new after changing the hardware.
            SetAutoRangeEnabledTorque(_autoRange_Requested_Torque); // Reset to our last setting. It may not be a kept setting if the channel is new after changing the hardware.
            SetTorqueSpan(_torqueSpan_Requested);
            SetSpeedSpan(_speedSpan_Requested);
            SetTorqueFilterFrequency(_torqueFilterFrequency_Requested);
            SetSpeedFilterFrequency(_speedFilterFrequency_Requested);
            SetTorqueFilterEnabled(_torqueFilterEnabled);
            SetSpeedFilterEnabled(_speedFilterEnabled);
            // Called after the filter types are set, so the FilterCanBeDisabled value reflects the
            // channels that were just configured.
            UpdateFilterCanBeDisabled();

            // Loaded values wait until the setup info is valid; until then they remain stored and
            // are tried again on the next call.
            if (ConfigSetupInfo != null && ConfigSetupInfo.IsValid()) // Only then do we apply these hardware channels stored in the ConfigSetupInfo.
            {
                if (_loadedUseReferencePulse.HasValue)
                {
                    SetUseReferencePulse(_loadedUseReferencePulse.Value);
                }
                // Cleared after use, so later hardware changes keep whatever the channels have
                // instead of restoring the loaded value again.
                _loadedUseReferencePulse = null;

                if (_loadedInvertReferencePulse.HasValue)
                {
                    SetInvertReferencePulse(_loadedInvertReferencePulse.Value);
                }
                _loadedInvertReferencePulse = null;

                if (_loadedReferencePulseAngleOffset.HasValue)
                {
                    SetReferencePulseAngleOffset(_loadedReferencePulseAngleOffset.Value);
                }
                _loadedReferencePulseAngleOffset = null;


                if (_loadedInvertTorque.HasValue)
                {
                    SetInvertTorque(_loadedInvertTorque.Value);
                }
                _loadedInvertTorque = null;

                if (_loadedInvertSpeed.HasValue)
                {
                    SetInvertSpeed(_loadedInvertSpeed.Value);
                }
                _loadedInvertSpeed = null;
            }
        }

        /// <summary>
        /// Updates the capability of filtering from the currently used channels.
        /// If some parameters change, events are fired for the UI, etc. to update.
        /// Can be called any time to refresh capabilities.
        /// </summary>
        private void UpdateFilterCanBeDisabled()
        {
            // Compared with the nullable cache, so the first call always stores the value and
            // notifies, and later calls notify only when the answer changes.
            bool filterCanBeDisabled = GetFilterCanBeDisabled();
            if (filterCanBeDisabled != _filtersCanBeDisabled)
            {
                _filtersCanBeDisabled = filterCanBeDisabled;
                NotifyPropertyChanged(nameof(Interfaces.IPWMechanicalConfigSetup.FilterCanBeDisabled));
            }
        }

        #region ToString

        /// <summary>
        /// Returns a string that represents this instance.
        /// </summary>
        public override string ToString()
        {
            // Adds the span, transducer and filter sections to the base description, one section
            // per paragraph with a blank line between sections.
            string configuration = base.ToString();

            string tab1 = "\t";
            string indentA = ConfigSetup.INDENT;
            Interfaces.IPWMechanicalConfigSetup properties = this;

            configuration += Environment.NewLine;

            configuration += Environment.NewLine;
            configuration += Resources.IDS_SPAN + ":";
            configuration += Environment.NewLine;

            // Torque is shown in "Nm" and speed in "RPM" together with the auto-range state; the
            // Format overload used for this is inherited from the base class.
            configuration += indentA + Resources.IDS_TORQUES + ":" + tab1 + Format(properties.TorqueSpan, properties.AutoRangeEnabled_Torque, "Nm");
            configuration += Environment.NewLine;
            configuration += indentA + Resources.IDS_SPEEDS + ":" + tab1 + Format(properties.SpeedSpan, properties.AutoRangeEnabled_Speed, "RPM");

            // Possibly and frequently used channels.
            IReadOnlyList<Interfaces.IPWChannel>? torqueDigitalChannels = properties.GetChannels(Interfaces.PWChannelType.DigitalTorque);
            IReadOnlyList<Interfaces.IPWChannel>? torqueAnalogChannels = properties.GetChannels(Interfaces.PWChannelType.AnalogTorque);

            // A section is printed when either list is non-null, so an empty list still prints the
            // heading, just without any sensor lines.
            if (torqueDigitalChannels != null || torqueAnalogChannels != null)
            {
                configuration += Environment.NewLine;

                configuration += Environment.NewLine;
                configuration += Resources.IDS_TORQUE_TRANSDUCERS + ":";

                configuration = AddSensors(configuration, tab1, torqueDigitalChannels);
                configuration = AddSensors(configuration, tab1, torqueAnalogChannels);
            }

            IReadOnlyList<Interfaces.IPWChannel>? speedDigitalChannels = properties.GetChannels(Interfaces.PWChannelType.DigitalSpeed);
            IReadOnlyList<Interfaces.IPWChannel>? speedAnalogChannels = properties.GetChannels(Interfaces.PWChannelType.AnalogSpeed);
            if (speedDigitalChannels != null || speedAnalogChannels != null)
            {
                configuration += Environment.NewLine;

                configuration += Environment.NewLine;
                configuration += Resources.IDS_SPEED_TRANSDUCERS + ":";

                configuration = AddSensors(configuration, tab1, speedDigitalChannels);
                configuration = AddSensors(configuration, tab1, speedAnalogChannels);
            }

            // A filter line appears only for sides with analog channels; it shows the frequency in
            // "Hz" when filtering is on and the off text otherwise.
            string torqueFilterEnabled = string.Empty;
            string speedFilterEnabled = string.Empty;
            if (torqueAnalogChannels != null && torqueAnalogChannels.Count > 0)
            {
                torqueFilterEnabled = properties.TorqueFilterEnabled ? Format(properties.TorqueFilterFrequency, "Hz") : Resources.IDS_OFF;
            }
            if (speedAnalogChannels != null && speedAnalogChannels.Count > 0)
            {
                speedFilterEnabled = properties.SpeedFilterEnabled ? Format(properties.SpeedFilterFrequency, "Hz") : Resources.IDS_OFF;
            }
            // The filter section is left out when neither side has analog channels, since both
            // strings then stay empty.
            if (!string.IsNullOrEmpty(torqueFilterEnabled) || !string.IsNullOrEmpty(speedFilterEnabled))
            {
                configuration += Environment.NewLine;

                configuration += Environment.NewLine;
                configuration += Resources.IDS_FILTER + ":";
                if (!string.IsNullOrEmpty(torqueFilterEnabled))
                {
                    configuration += Environment.NewLine;
                    configuration += indentA + Resources.IDS_TORQUES + ":" + tab1 + torqueFilterEnabled;
                }
                if (!string.IsNullOrEmpty(speedFilterEnabled))
                {
                    configuration += Environment.NewLine;
                    configuration += indentA + Resources.IDS_SPEEDS + ":" + tab1 + speedFilterEnabled;
                }
            }

            return configuration;
        }

        #endregion ToString
    }
}
