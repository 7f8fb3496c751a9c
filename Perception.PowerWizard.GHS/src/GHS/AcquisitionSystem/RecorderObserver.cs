/*
 * Builds and keeps the list of Power Wizard channel wrappers for one acquisition recorder, and
 * reports when any of them comes into use. The constructor checks IsRecorderAllowed, and only for
 * an allowed recorder does it hook amplifier power events and call AddChannels. AddChannels walks
 * the analog, timer/counter, event-bit and CAN channels and wraps each in a GHS channel type
 * chosen by its capabilities; the wrappers share three capability restrictors. Each wrapper's
 * PropertyChanged feeds OnChannelPropertyChanged, which recomputes the aggregate InUse flag and
 * raises a notification only when it flips. On part number 210, power-status events can remove
 * channels or rebuild the whole list, followed by a Channels notification.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using ILOEngine = Perception.ILO.Engine;

using PowerWiz = Perception.PowerWizard;
using Perception.Core.Property;
using Perception.Core.Extensions;
using Perception.Core.Diagnostics;
using Perception.EngineCommon;

namespace Perception.PowerWizard.GHS.AcquisitionSystem
{
    internal class RecorderObserver : PropertyChanged
    {
        #region Fields
        /// <summary>
        /// The recorder whose channels are wrapped; DisposeInternal sets it to null.
        /// </summary>
        private ILOEngine.CtrlRecorder _recorder;

        /// <summary>
        /// Holds wrappers in creation order: analog, then timer/counter, event bits, CAN. Channels
        /// hands out this list instance itself, and applying removals swaps in a new list, so a
        /// caller keeps whatever instance it read earlier.
        /// </summary>
        private List<PowerWiz.Interfaces.IPWChannel> _channels = new List<PowerWiz.Interfaces.IPWChannel>(16);
        private PowerWiz.Interfaces.IPWHardwareProvider _provider;
        /// <summary>
        /// Cached aggregate of the wrappers' InUse flags; only UpdateInUse writes it.
        /// </summary>
        private bool _bInUse;
        /// <summary>
        /// Each restrictor registers itself as a global capabilities updater in its constructor,
        /// and all wrappers of this recorder share it. DisposeInternal disposes all three, which
        /// unregisters them.
        /// </summary>
        private AnalogChannelCapabilityRestrictor _analogChannelCapaRestrictor = new AnalogChannelCapabilityRestrictor();
        private TimerCounterChannelCapabilityRestrictor _timercounterCapaRestrictor = new TimerCounterChannelCapabilityRestrictor();
        private EventBitCapabilityRestrictor _eventBitCapaRestrictor = new EventBitCapabilityRestrictor();

        /// <summary>
        /// Channels reported by PowerControlSettingsChanged gather here. Removals wait until at
        /// least four have arrived, so a group of channel events is applied in one step; additions
        /// are applied as soon as one arrives.
        /// </summary>
        private List<PowerWiz.Interfaces.IPWChannel> channelsToRemove = new List<PowerWiz.Interfaces.IPWChannel>();
        /// <summary>
        /// Filled by PowerControlSettingsChanged; one entry is enough to trigger a full rebuild of
        /// _channels.
        /// </summary>
        private List<PowerWiz.Interfaces.IPWChannel> channelsToAdd = new List<PowerWiz.Interfaces.IPWChannel>();
        #endregion

        #region Ctor
        /// <summary>
        /// When initialize is true and the acquisition system is not loading, AddChannels disables
        /// the hardware channels it wraps. This covers voltage-only, current-only and
        /// voltage/current analog channels, timer/counters and event bits, but not CAN-bus analog,
        /// temperature or native CAN channels.
        /// </summary>
        internal RecorderObserver(ILOEngine.CtrlRecorder item, PowerWiz.Interfaces.IPWHardwareProvider provider, bool initialize)
        {
            _recorder = item;
            _provider = provider;
            // A recorder that is not allowed gets no hooks and no wrappers, so Channels stays
            // empty and InUse stays false.
            Capable = IsRecorderAllowed(item);
            if (Capable)
            {
                // HookRecorder returns at once unless the part number is 210.
                HookRecorder(_recorder);
                AddChannels(initialize);
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Set only in the constructor.
        /// </summary>
        private bool Capable { get; set; }
        internal bool InUse { get { return _bInUse; } }
        #endregion

        #region Private Methods
        /// <summary>
        /// Recomputes the flag from scratch and returns true only when it changed. For example, if
        /// the flag was false and one wrapper now reports InUse, the flag becomes true, first-use
        /// setup runs, and the method returns true; a second wrapper coming into use leaves the
        /// flag unchanged and returns false, so no duplicate notification follows.
        /// </summary>
        private bool UpdateInUse()
        {
            bool inUseAlt = _bInUse;
            _bInUse = false;
            foreach (PowerWiz.Interfaces.IPWChannel item in _channels)
            {
                if (item.InUse)
                {
                    _bInUse = true;
                    break;
                }
            }
            if (!inUseAlt && _bInUse)
            {
                // Runs only on a false-to-true transition.
                InitializeRecorderForFirstUse();
            }
            return (inUseAlt == _bInUse) ? false : true;
        }

        private void InitializeRecorderForFirstUse()
        {
            var recorder = _recorder;
        }
        #endregion

        #region Internal Methods
        internal ILOEngine.CtrlRecorder Recorder { get { return _recorder; } }

        /// <summary>
        /// Appends to _channels without clearing it, so a caller that rebuilds must clear the list
        /// first, as PowerControlSettingsChanged does. The method ends by hooking every wrapper now
        /// in the list.
        /// </summary>
        private void AddChannels(bool initialize)
        {
            // While a configuration is loading, the enable states already in the hardware are
            // kept; channels are disabled only when not loading and initialize is true.
            bool isLoading = _recorder.MainFrame.AcquisitionSystem.IsLoading;

            bool isCANBusRecorder = _recorder.RecorderType.IsCANBusRecorder();

            ILOEngine.CtrlChannels analogChannels = _recorder.Channels;
            bool isARTEMiS200M = false;

            // Workaround for proper display of the ARTEMiS M’s AmplifierType.
            // Both analog inputs of the base frame are M200 channels with the current amplifier activated. CPower is supposed to return AmplifierType_CurrentError in such cases.
            // The effect is that no sensor type information is displayed to the user.
            if ((int)_recorder.RecorderPartNumberEnum == 210 /* ARTEMIS_M200 */)
            {
                isARTEMiS200M = true;
            }

            if (analogChannels != null)
            {
                // The order of checks decides the wrapper type. A CAN-bus recorder wins over any
                // capability, voltage-plus-temperature is tested before temperature alone, and
                // VoltageOnly before CurrentOnly before SupportsVoltage. For example, a channel
                // with both the V and S amplifier flags becomes a
                // GHSVoltageCurrentTemperatureChannel even if VoltageOnly is also true for it.
                foreach (ILOEngine.CtrlChannel channel in analogChannels)
                {
                    bool sSupportsVoltage = SupportsVoltage(channel);
                    bool sVoltageOnly = VoltageOnly(channel);
                    bool sCurrentOnly = CurrentOnly(channel);
                    bool sSupportsTemperature = SupportsTemperature(channel);
                    // On part number 210, an analog channel whose amplifier power status is
                    // CHPOWER_ERROR is skipped entirely and gets no wrapper.
                    if (!isARTEMiS200M || channel.AmplifierPowerStatus != ILOEngine.CtrlChPowerStatus.CHPOWER_ERROR)
                    {
                        if (isCANBusRecorder)
                        {
                            _channels.Add(new GHSCANChannel(channel, _provider));
                        }
                        else if (sSupportsVoltage && sSupportsTemperature)
                        {
                            _channels.Add(new GHSVoltageCurrentTemperatureChannel(channel, _provider, _analogChannelCapaRestrictor));
                        }
                        else if (sSupportsTemperature)
                        {
                            _channels.Add(new GHSTemperatureChannel(channel, _provider));
                        }
                        else if (sVoltageOnly)
                        {
                            if (!isLoading && initialize)
                            {
                                channel.Enabled = false;
                            }

                            _channels.Add(new GHSVoltageOnlyChannel(channel, _provider, _analogChannelCapaRestrictor));
                        }
                        else if (sCurrentOnly)
                        {
                            if (!isLoading && initialize)
                            {
                                channel.Enabled = false;
                            }

                            _channels.Add(new GHSCurrentOnlyChannel(channel, _provider, _analogChannelCapaRestrictor));
                        }
                        else if (sSupportsVoltage)
                        {
                            if (!isLoading && initialize)
                            {
                                channel.Enabled = false;
                            }

                            _channels.Add(new GHSVoltageAndCurrentChannel(channel, _provider, _analogChannelCapaRestrictor));
                        }
                        else
                        {
                            // A channel matching none of the cases raises a diagnostic assertion
                            // and gets no wrapper.
                            DiagnosticsLogger.Assert(false, "Channel is not a voltage NOR a current channel and is therefore NOT usable in the power wizard!");
                        }
                    }
                }
            }

            ILOEngine.CtrlTimerCounterChannels pulseChannels = _recorder.TimerCounterChannels;
            if (pulseChannels != null)
            {
                int ChannelsPerFrame = pulseChannels.Count;
                for (int iChannel = 0; iChannel < ChannelsPerFrame; iChannel++)
                {
                    // The collection is indexed from 1, so loop index 0 reads element 1.
                    ILOEngine.CtrlTimerCounterChannel pulseChannel = pulseChannels[iChannel + 1];

                    if (!isLoading && initialize)
                    {
                        pulseChannel.Enabled = false;
                    }

                    ILOEngine.CtrlEventBit downwardEdgeSignalEvent = null;
                    ILOEngine.CtrlEventBit upwardEdgeSignalEvent = null;
                    ILOEngine.CtrlEventBit resetSignalEvent = null;
                    // Only the first four timer/counters get event bits, all from event channel 1,
                    // as (downward, upward, reset): index 0 uses 12/11/10, index 1 uses 3/2/1,
                    // index 2 uses 9/8/7, index 3 uses 6/5/4. Index 4 or above leaves all three
                    // null, and the event-bit wrappers below receive null.
                    if (iChannel == 0)
                    {
                        downwardEdgeSignalEvent = _recorder?.EventChannels[1]?.EventBits[12];
                        upwardEdgeSignalEvent = _recorder?.EventChannels[1]?.EventBits[11];
                        resetSignalEvent = _recorder?.EventChannels[1]?.EventBits[10];
                    }
                    else if (iChannel == 1)
                    {
                        downwardEdgeSignalEvent = _recorder?.EventChannels[1]?.EventBits[3];
                        upwardEdgeSignalEvent = _recorder?.EventChannels[1]?.EventBits[2];
                        resetSignalEvent = _recorder?.EventChannels[1]?.EventBits[1];
                    }
                    else if (iChannel == 2)
                    {
                        downwardEdgeSignalEvent = _recorder?.EventChannels[1]?.EventBits[9];
                        upwardEdgeSignalEvent = _recorder?.EventChannels[1]?.EventBits[8];
                        resetSignalEvent = _recorder?.EventChannels[1]?.EventBits[7];
                    }
                    else if (iChannel == 3)
                    {
                        downwardEdgeSignalEvent = _recorder?.EventChannels[1]?.EventBits[6];
                        upwardEdgeSignalEvent = _recorder?.EventChannels[1]?.EventBits[5];
                        resetSignalEvent = _recorder?.EventChannels[1]?.EventBits[4];
                    }

                    // Parity decides between torque and speed. With the default remainder 0,
                    // indices 0..3 give torque, speed, torque, speed; for the two axial-machine
                    // templates the remainder is 1, giving speed, torque, speed, torque.
                    int remainder = 0;
                    if (_provider.TemplateType == PowerWiz.Interfaces.PWTemplateType.pwtDigitalCommutatedAxialMachine2 ||
                         _provider.TemplateType == PowerWiz.Interfaces.PWTemplateType.pwtDigitalCommutatedAxialMachine3)
                    {
                        remainder = 1;
                    }
                    if (iChannel % 2 == remainder)
                    {
                        // A torque wrapper gets only the reset bit, while a speed wrapper below
                        // also gets the downward and upward edge bits. The last argument repeats
                        // the disable condition used for the other channel kinds.
                        _channels.Add(new GHSDigitalTorqueChannel(pulseChannel, new GHSEventBitChannel(resetSignalEvent, _provider, _eventBitCapaRestrictor), _provider, _timercounterCapaRestrictor, !isLoading && initialize));
                    }
                    else
                    {
                        _channels.Add(new GHSDigitalSpeedChannel(pulseChannel, new GHSEventBitChannel(resetSignalEvent, _provider, _eventBitCapaRestrictor), new GHSEventBitChannel(downwardEdgeSignalEvent, _provider, _eventBitCapaRestrictor), new GHSEventBitChannel(upwardEdgeSignalEvent, _provider, _eventBitCapaRestrictor), _provider, _timercounterCapaRestrictor, !isLoading && initialize));
                    }
                }
            }

            ILOEngine.CtrlEventChannels eventChannels = _recorder.EventChannels;
            if (eventChannels != null)
            {
                // Every bit of every event channel also becomes its own GHSEventBitChannel,
                // including bits already handed to the timer/counter wrappers above.
                foreach (ILOEngine.CtrlEventChannel eventChannel in eventChannels)
                {
                    ILOEngine.CtrlEventBits eventBits = eventChannel?.EventBits;
                    if (eventBits != null)
                    {
                        foreach (ILOEngine.CtrlEventBit item in eventBits)
                        {
                            if (!isLoading && initialize)
                            {
                                item.Enabled = false;
                            }
                            _channels.Add(new GHSEventBitChannel(item, _provider, _eventBitCapaRestrictor));
                        }
                    }
                }
            }

            ILOEngine.CtrlCANChannels CANChannels = _recorder.CANChannels;
            if (CANChannels != null)
            {
                foreach (ILOEngine.CtrlCANChannel CANChannel in CANChannels)
                {
                    // Native CAN channels are wrapped for every recorder kind and are never
                    // disabled here.
                    _channels.Add(new GHSNativeCANChannel(CANChannel, _provider));
                }
            }

            HookChannels();
        }

        /// <summary>
        /// Is the channel a channel that supports a voltage sensor?
        /// </summary>
        /// <param name="channel">specifies the physical channel to test</param>
        /// <returns>true if channel supports a voltage sensor otherwise false</returns>
        internal static bool SupportsVoltage(ILOEngine.CtrlChannel channel)
        {
            if (channel == null)
            {
                return false;
            }

            // True only when all bits of AmplifierType_V are set in the channel's amplifier type.
            PerceptionCommon.AmplifierType AmpType = channel.GetSensorAmpType();

            if ((AmpType & PerceptionCommon.AmplifierType.AmplifierType_V) == PerceptionCommon.AmplifierType.AmplifierType_V)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Is the channel a channel that supports voltage-only sensor? Note that the M801 supports MX-X1011V and
        /// MTX-X1011VF, so both sort of sensors are voltage-only channels.
        /// </summary>
        /// <param name="channel">specifies the physical channel to test</param>
        /// <returns>true if channel supports a voltage-only sensor otherwise false</returns>
        internal static bool VoltageOnly(ILOEngine.CtrlChannel channel)
        {
            // Gives false for part number 210 unless the link status is offline, and false for any
            // part number other than 200 and 201. In the remaining cases it checks amplifier-type
            // list item 3.
            if (channel == null)
            {
                return false;
            }

            // special handling for compatible ARTMiSM200 recorder module
            if ((int)channel.Recorder.RecorderPartNumberEnum == 210 /* ARTEMIS_M200 */)
            {
                ILOEngine.CtrlLinkStatus CANA_LinkStatus;
                double CANA_BitRate, CANA_SampleRate;
                channel.GetLinkStatus(out CANA_LinkStatus, out CANA_BitRate, out CANA_SampleRate);

                if (CANA_LinkStatus != ILOEngine.CtrlLinkStatus.CTRLLINK_Offline)
                {
                    return false;
                }
            }
            else if ((int)channel.Recorder.RecorderPartNumberEnum != 200
                     && (int)channel.Recorder.RecorderPartNumberEnum != 201)
            {
                return false;
            }
            ILOEngine.Capabilities caps = ILOEngine.Capabilities.NotSupported;
            channel?.GetCapabilities(ILOEngine.CtrlChannelCapabilities.CHCAP_AMPLIFIER_TYPE, out caps);
            // For part numbers 200 and 201 this is the negation of CurrentOnly's test, so each
            // such channel is exactly one of the two.
            return (!caps.IsListItemAllowed(3) /*CAP_AMPTYPE_V_MTX*/ );
        }

        /// <summary>
        /// Is the channel a channel that supports current-only sensor? Note that the M801 ONLY supports MTX-X10I20K-NS, so thise sensors are current-only channels.
        /// </summary>
        /// <param name="channel">specifies the physical channel to test</param>
        /// <returns>true if channel supports a current-only sensor otherwise false</returns>
        internal static bool CurrentOnly(ILOEngine.CtrlChannel channel)
        {
            if (channel == null)
            {
                return false;
            }

            // special handling for compatible ARTMiSM200 recorder module
            if ((int)channel.Recorder.RecorderPartNumberEnum == 210 /* ARTEMIS_M200 */)
            {
                // Part number 210 never counts as current-only, even when its link is offline.
                return false;
            }
            else if ((int)channel.Recorder.RecorderPartNumberEnum != 200
                     && (int)channel.Recorder.RecorderPartNumberEnum != 201)
            {
                return false;
            }
            ILOEngine.Capabilities caps = ILOEngine.Capabilities.NotSupported;
            channel?.GetCapabilities(ILOEngine.CtrlChannelCapabilities.CHCAP_AMPLIFIER_TYPE, out caps);
            return (caps.IsListItemAllowed(3) /*CAP_AMPTYPE_V_MTX*/ );
        }

        /// <summary>
        /// also returns true for all "T" variants with thermocouple support
        /// </summary>
        /// <param name="channel"></param>
        /// <returns></returns>
        internal static bool SupportsTemperature(ILOEngine.CtrlChannel channel)
        {
            if (channel == null)
            {
                return false;
            }

            PerceptionCommon.AmplifierType AmpType = channel.GetSensorAmpType();

            // Either the S flag set or the PT100 flag set is enough.
            if ((AmpType & PerceptionCommon.AmplifierType.AmplifierType_S) == PerceptionCommon.AmplifierType.AmplifierType_S)
            {
                return true;
            }
            if ((AmpType & PerceptionCommon.AmplifierType.AmplifierType_PT100) == PerceptionCommon.AmplifierType.AmplifierType_PT100)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only wrappers currently in use count, and only torque and speed wrappers are asked
        /// whether they contain the timer/counter.
        /// </summary>
        internal bool IsUsed(ILOEngine.CtrlTimerCounterChannel item)
        {
            foreach (PowerWiz.Interfaces.IPWChannel channel in _channels)
            {
                if (channel.InUse)
                {
                    if (channel is GHSDigitalTorqueChannel)
                    {
                        GHSDigitalTorqueChannel ghsTorqueChannel = channel as GHSDigitalTorqueChannel;
                        if (ghsTorqueChannel.ContainsChannel(item))
                        {
                            return true;
                        }
                    }

                    if (channel is GHSDigitalSpeedChannel)
                    {
                        GHSDigitalSpeedChannel ghsTorqueChannel = channel as GHSDigitalSpeedChannel;
                        if (ghsTorqueChannel.ContainsChannel(item))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Wrappers that do not implement INotifyPropertyChanged are skipped, so they never affect
        /// the aggregate InUse.
        /// </summary>
        private void HookChannels()
        {
            foreach (PowerWiz.Interfaces.IPWChannel channel in _channels)
            {
                INotifyPropertyChanged item = channel as INotifyPropertyChanged;
                if (item != null)
                {
                    item.PropertyChanged += OnChannelPropertyChanged;
                }
            }
        }

        private void OnChannelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other property changes from wrappers are not forwarded.
            if (e.PropertyName == nameof(InUse))
            {
                // Raising only on a flip means RecordersObserver sees each transition of this
                // recorder once.
                if (UpdateInUse())
                {
                    NotifyPropertyChanged(nameof(InUse));
                }
            }
        }

        private void UnhookChannels()
        {
            foreach (PowerWiz.Interfaces.IPWChannel channel in _channels)
            {
                INotifyPropertyChanged item = channel as INotifyPropertyChanged;
                if (item != null)
                {
                    item.PropertyChanged -= OnChannelPropertyChanged;
                }
            }
        }

        private void UnhookRecorder(ILOEngine.CtrlRecorder recorder)
        {
            // Uses the same condition as HookRecorder, so it removes only handlers that were
            // added.
            if ((int)recorder.RecorderPartNumberEnum != 210 /* We must only do this for ARTEMiS 200 M-series */)
            {
                return;
            }

            foreach (ILOEngine.CtrlChannel ctrlChannel in recorder.Channels)
            {
                ctrlChannel.PowerControlSettingsChanged -= PowerControlSettingsChanged;
            }
        }

        private void HookRecorder(ILOEngine.CtrlRecorder recorder)
        {
            /* We must only do this for ARTEMiS 200 M-series */
            if ((int)recorder.RecorderPartNumberEnum != 210)
            {
                return;
            }

            foreach (ILOEngine.CtrlChannel ctrlChannel in recorder.Channels)
            {
                ctrlChannel.PowerControlSettingsChanged += PowerControlSettingsChanged;
            }
        }

        /// <summary>
        /// On this recorder type, reacts to amplifier power changes. Channels going into error are
        /// collected for removal; channels recovering and not already wrapped are collected for
        /// adding. Removals wait until at least four entries are queued; additions apply at once.
        /// </summary>
        private void PowerControlSettingsChanged(object sender, ILOEngine.CtrlChannelPowerControlSettingItem Mask, bool AmplifierPowerEnabled, bool AmplifierOutEnabled, ILOEngine.CtrlChPowerStatus Status)
        {
            // A sender that is not a CtrlChannel queues nothing, but the pending queues below are
            // still checked.
            var channel = sender as ILOEngine.CtrlChannel;
            if (channel != null)
            {
                if (Status == ILOEngine.CtrlChPowerStatus.CHPOWER_ERROR)
                {
                    foreach (var PWChannel in _channels)
                    {
                        // Wrappers are matched by Name against the hardware PhysicalName, and
                        // every match is queued; repeated error events can queue the same wrapper
                        // again.
                        if (PWChannel.Name == channel.PhysicalName)
                        {
                            channelsToRemove.Add(PWChannel);
                        }
                    }
                }
                else
                {
                    // A wrapper with this name already exists, so nothing is queued for re-adding.
                    bool isReadding = false;
                    foreach (var PWChannel in _channels)
                    {
                        if (PWChannel.Name == channel.PhysicalName)
                        {
                            isReadding = true;
                            break;
                        }
                    }
                    if (!isReadding)
                    {
                        // Only the count of this list matters, because the rebuild below reads the
                        // recorder again instead of using the entry.
                        channelsToAdd.Add(channel as PowerWiz.Interfaces.IPWChannel);
                    }
                }
            }

            if (channelsToRemove.Count >= 4)
            {
                // Except builds a new list, which also drops duplicate entries. For example, three
                // error events change nothing, and the fourth removes all four queued wrappers at
                // once.
                _channels = _channels.Except(channelsToRemove).ToList();
                NotifyPropertyChanged(nameof(Channels));
                channelsToRemove.Clear();
            }

            if (channelsToAdd.Count > 0)
            {
                // The rebuild passes false, so no hardware channel is disabled. On this recorder
                // AddChannels again skips channels still in CHPOWER_ERROR, so those drop out as
                // well.
                _channels.Clear();
                AddChannels(false);
                NotifyPropertyChanged(nameof(Channels));
                channelsToAdd.Clear();
            }
        }
        #endregion

        #region Public Properties
        internal IReadOnlyList<PowerWiz.Interfaces.IPWChannel> Channels { get { return _channels; } }
        #endregion

        #region Dispose
        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                // Handlers are removed before the lists are cleared so that they can still be
                // found in _channels.
                UnhookChannels();
                UnhookRecorder(_recorder);
                channelsToAdd.Dispose();
                channelsToAdd.Clear();
                channelsToRemove.Dispose();
                channelsToRemove.Clear();
                _channels.Dispose();
                _channels.Clear();
                _recorder = null;
                ((System.IDisposable)_eventBitCapaRestrictor).Dispose();
                // Disposing a restrictor unregisters it as a global capabilities updater.
                _eventBitCapaRestrictor = null;
                _timercounterCapaRestrictor.Dispose();
                _timercounterCapaRestrictor = null;
                ((System.IDisposable)_analogChannelCapaRestrictor).Dispose();
                _analogChannelCapaRestrictor = null;
            }

            base.DisposeInternal(disposing);
        }
        #endregion

        #region Allowed recorder
        /// <summary>
        /// Accepts on the first match: the advanced option, PN_M003 or PN_EOL4500, part number 300,
        /// a CAN-bus recorder type, or an auto-detected recorder whose type is exactly "MX1609" or
        /// "MX809" (string.Compare is case-sensitive). Everything else is rejected.
        /// </summary>
        internal static bool IsRecorderAllowed(ILOEngine.CtrlRecorder recorder)
        {
            bool advanced = ILOEngine.CtrlRecorderOptionHelper.IsOptionEnabled(recorder, ILOEngine.CtrlRecorderOption.Advanced_Option);
            if (advanced)
            {
                return true;
            }

            // M003 / EOL4500 recorder to entertain power wizard
            if (recorder.RecorderPartNumberEnum == ILOEngine.CtrlRecorderPartNumberType.PN_M003 || recorder.RecorderPartNumberEnum == ILOEngine.CtrlRecorderPartNumberType.PN_EOL4500)
            {
                return true;
            }

            if ((int)recorder.RecorderPartNumberEnum == 300 /* M004_Ethernet */)
            {
                return true;
            }

            if (recorder.RecorderType.IsCANBusRecorder())
            {
                return true;
            }

            // is MX1609? or MX809?
            if (recorder.RecorderPartNumberEnum == ILOEngine.CtrlRecorderPartNumberType.PN_AutoDetect)
            {
                if (string.Compare(recorder.RecorderType, "MX1609") == 0 || string.Compare(recorder.RecorderType, "MX809") == 0)
                {
                    return true;
                }
            }

            return false;
        }
        #endregion
    }
}
