/*
 * Keeps PowerWizard channels on two acquisition groups: "ePowerGroup" for fast sampling and
 * "ePowerGroupSlow" for channels whose setup includes the lower-sample-rate formula. The
 * constructor subscribes to the provider's channel collection and to group add/remove events.
 * Groups that already exist are adopted only when Initialize is called, and channels that already
 * exist are handled only by UpdateGroupOnAllChannels. A Setup change on a hooked channel picks or
 * creates the target group and queues the recorder move on an MTA task queue. The two sample-rate
 * properties are clipped to the group's enabled sampling speeds and written to the group's
 * HighSamplingFrequency, and timebase events from the groups feed back into them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Perception;
using Perception.Common;
using Perception.Core.Extensions;
using Perception.Core.Diagnostics;
using Perception.Core.Formatting;
using Perception.Core.Property;
using Perception.ILO.Engine;
using Perception.Interfaces;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Interfaces;
using Perception.Win32;

namespace Perception.PowerWizard.GHS.AcquisitionSystem
{
    /// <summary>
    /// Observes the Power Wizards channel Setup and assigns the correct recorder group to it
    /// </summary>
    internal class GHSGroupObserver : PropertyChanged
    {
        /// <summary>
        /// Stays null if the factory throws; then _groups is null and every group lookup through ?.
        /// yields null.
        /// </summary>
        CtrlAcquisitionSystem _acquisitionSystem = null;
        CtrlGroup _powerWizardGroupFast;
        CtrlGroup _powerWizardGroupSlow;
        CtrlGroups _groups;
        IPWHardwareProvider _provider;
        INotifyCollectionChanged _channelsCollectionChanged;
        GroupCapabilityRestrictor _capaRestrictor = new GroupCapabilityRestrictor();
        /// <summary>
        /// Default rates, used until a setter or a group timebase event replaces them; the setters
        /// clip them to the group's enabled speeds.
        /// </summary>
        double _acquisitionSampleRateFast = 5e6;
        double _acquisitionSampleRateSlow = 20e3;
        /// <summary>
        /// Bounds given to the capability restrictor: the fast group runs from 50 kHz up to the
        /// group's MaxRTFDBSampleRate, and the slow group is fixed at 20 to 50 kHz.
        /// </summary>
        const double MINSAMPLERATE_FAST = 50e3;
        const double MINSAMPLERATE_SLOW = 20e3;
        const double MAXSAMPLERATE_SLOW = 50e3;

        /// <summary>
        /// Runs the recorder-to-group assignments, which must execute in the MTA.
        /// </summary>
        TaskQueue _mtaQueue = new TaskQueue();

        public GHSGroupObserver(IPWHardwareProvider provider)
        {
            try
            {
                // The exception is logged instead of rethrown, so the observer is still built with
                // no acquisition system, and the ?. lookups further down then return null.
                this._acquisitionSystem = CtrlAcquisitionSystemFactory.Create();
            }
            catch (Exception e)
            {
                DiagnosticsLogger.ReportException(e);
            }
            _provider = provider;
            _groups = this._acquisitionSystem?.Groups;
            // Kept as INotifyCollectionChanged so that dispose unsubscribes from the same object
            // it subscribed to.
            this._channelsCollectionChanged = provider != null ? provider.Channels : null;
            if (this._channelsCollectionChanged != null)
            {
                this._channelsCollectionChanged.CollectionChanged += Channel_CollectionChanged;
            }

            // This only reacts to groups added or removed later; groups present now are adopted by
            // Initialize.
            HookGroups(_groups);
        }

        /// <summary>
        /// Each handler added here has a matching removal in UnhookGroup, and both methods must be
        /// kept in step.
        /// </summary>
        private void HookGroup(CtrlGroup group)
        {
            if (group == null)
            {
                return;
            }

            group.CapabilitiesChanged += Group_CapabilitiesChanged;
            group.RecorderAdded += Group_RecorderAdded;
            group.RecorderRemoved += Group_RecorderRemoved;
            group.TimebaseSettingsChanged += Group_TimebaseSettingsChanged;
        }

        private void UnhookGroup(CtrlGroup group)
        {
            if (group == null)
            {
                return;
            }

            group.CapabilitiesChanged -= Group_CapabilitiesChanged;
            group.RecorderAdded -= Group_RecorderAdded;
            group.RecorderRemoved -= Group_RecorderRemoved;
            group.TimebaseSettingsChanged -= Group_TimebaseSettingsChanged;
        }

        private void HookGroups(CtrlGroups groups)
        {
            if (groups == null)
            {
                return;
            }

            groups.GroupAdded += Groups_GroupAdded;
            groups.GroupRemoved += Groups_GroupRemoved;
        }

        private void UnhookGroups(CtrlGroups groups)
        {
            if (groups == null)
            {
                return;
            }

            groups.GroupAdded -= Groups_GroupAdded;
            groups.GroupRemoved -= Groups_GroupRemoved;
        }

        private void HookChannel(IPWChannel powerWizardChannel)
        {
            if (powerWizardChannel == null)
            {
                return;
            }

            // Channels that do not implement INotifyPropertyChanged are skipped, so their Setup
            // changes never move their recorder.
            INotifyPropertyChanged notifyPowerWizardChannel = powerWizardChannel as INotifyPropertyChanged;
            if (notifyPowerWizardChannel != null)
            {
                notifyPowerWizardChannel.PropertyChanged += Channel_PropertyChanged;
            }
        }

        private void UnhookChannel(IPWChannel powerWizardChannel)
        {
            if (powerWizardChannel == null)
            {
                return;
            }

            INotifyPropertyChanged notifyPowerWizardChannel = powerWizardChannel as INotifyPropertyChanged;
            if (notifyPowerWizardChannel != null)
            {
                notifyPowerWizardChannel.PropertyChanged -= Channel_PropertyChanged;
            }
        }

        /// <summary>
        /// After the field is cleared, the matching Available…Rates property yields no entries, so
        /// the notification makes listeners read an empty list.
        /// </summary>
        private void Groups_GroupRemoved(object sender, CtrlGroup group)
        {
            if (group == null)
            {
                return;
            }

            // check for fast group
            if (group == _powerWizardGroupFast)
            {
                UnhookGroup(_powerWizardGroupFast);
                _capaRestrictor.UnregisterGroup(_powerWizardGroupFast);
                _powerWizardGroupFast = null;
                NotifyPropertyChanged(nameof(AvailableAcquisitionSampleRatesFast));
            }

            // check for slow group
            if (group == _powerWizardGroupSlow)
            {
                UnhookGroup(_powerWizardGroupSlow);
                _capaRestrictor.UnregisterGroup(_powerWizardGroupSlow);
                _powerWizardGroupSlow = null;
                NotifyPropertyChanged(nameof(AvailableAcquisitionSampleRatesSlow));
            }
        }

        private void Groups_GroupAdded(object sender, CtrlGroup group)
        {
            Groups_GroupAdded(sender, group, false);
        }

        /// <summary>
        /// initialize is true only from Initialize; it forces the current sample rate onto the
        /// group even when the group already holds several recorders.
        /// </summary>
        private void Groups_GroupAdded(object sender, CtrlGroup group, bool initialize)
        {
            if (group == null)
            {
                return;
            }

            string groupName = group.Name;

            // check for fast group
            if (string.Compare(groupName, "ePowerGroup") == 0)
            {
                this._powerWizardGroupFast = group;
                // The upper bound is read when the group is registered; RecorderAdded and
                // RecorderRemoved refresh it as the group's recorders change.
                this._capaRestrictor.RegisterGroup(_powerWizardGroupFast, MINSAMPLERATE_FAST, group.MaxRTFDBSampleRate);
                this.HookGroup(_powerWizardGroupFast);
                InitPowerWizardGroup(_powerWizardGroupFast, this.AcquisitionSampleRateFast, initialize);
            }

            // Check for slow group
            if (string.Compare(groupName, "ePowerGroupSlow") == 0)
            {
                this._powerWizardGroupSlow = group;
                this._capaRestrictor.RegisterGroup(_powerWizardGroupSlow, MINSAMPLERATE_SLOW, MAXSAMPLERATE_SLOW);
                this.HookGroup(_powerWizardGroupSlow);
                InitPowerWizardGroup(_powerWizardGroupSlow, this.AcquisitionSampleRateSlow, initialize);
            }
        }

        /// <summary>
        /// Only a change to the available sampling speeds matters here; listeners then re-read the
        /// list for the group that sent the event.
        /// </summary>
        private void Group_CapabilitiesChanged(object sender, CtrlGroupCapabilities Item, Capabilities args)
        {
            if (Item == CtrlGroupCapabilities.ccAvailableSamplingSpeeds)
            {
                if (sender == _powerWizardGroupFast)
                {
                    NotifyPropertyChanged(nameof(AvailableAcquisitionSampleRatesFast));
                }

                if (sender == _powerWizardGroupSlow)
                {
                    NotifyPropertyChanged(nameof(AvailableAcquisitionSampleRatesSlow));
                }
            }
        }

        /// <summary>
        /// A recorder change in the fast group can change its MaxRTFDBSampleRate, so the bounds are
        /// refreshed. The slow group has fixed bounds and only gets its rate reapplied.
        /// </summary>
        private void Group_RecorderAdded(object sender, CtrlRecorder Recorder)
        {
            // update only fast group
            if (sender == _powerWizardGroupFast)
            {
                this._capaRestrictor.UpdateGroup(_powerWizardGroupFast, MINSAMPLERATE_FAST, _powerWizardGroupFast.MaxRTFDBSampleRate);
                InitPowerWizardGroup(_powerWizardGroupFast, AcquisitionSampleRateFast, false);
            }

            if (sender == _powerWizardGroupSlow)
            {
                InitPowerWizardGroup(_powerWizardGroupSlow, AcquisitionSampleRateSlow, false);
            }
        }

        /// <summary>
        /// On removal only the fast group's bounds are refreshed; no rate is reapplied.
        /// </summary>
        private void Group_RecorderRemoved(object sender, CtrlRecorder Recorder)
        {
            // update only fast group
            if (sender == _powerWizardGroupFast)
            {
                this._capaRestrictor.UpdateGroup(_powerWizardGroupFast, MINSAMPLERATE_FAST, _powerWizardGroupFast.MaxRTFDBSampleRate);
            }
        }

        /// <summary>
        /// Goes through the property setter, which clips the value and writes it back to the group
        /// only if the stored rate changes. For example, if the group reports 2e6 while 5e6 is
        /// stored, the field becomes the clipped value of 2e6.
        /// </summary>
        private void Group_TimebaseSettingsChanged(object sender, CtrlRecorderTimebaseSettingItem Mask, double HighFrequency, double LowFrequency, double ContinuousSamplingFrequency)
        {
            if ((Mask & CtrlRecorderTimebaseSettingItem.ctfHigh) == CtrlRecorderTimebaseSettingItem.ctfHigh)
            {
                if (sender == _powerWizardGroupFast)
                {
                    AcquisitionSampleRateFast = HighFrequency;
                }

                if (sender == _powerWizardGroupSlow)
                {
                    AcquisitionSampleRateSlow = HighFrequency;
                }
            }
        }

        private void InitPowerWizardGroup(CtrlGroup group, double sampleRate, bool initialize)
        {
            // check number of recorders first, or groups will be recalculated on every call to this method
            if (group != null && (group.Recorders.Count == 1 || initialize))
            {
                group.HighSamplingFrequency = sampleRate;
            }
        }

        /// <summary>
        /// Add and Replace hook the new channels, and Remove and Replace unhook the old ones, so
        /// each channel in the collection carries one PropertyChanged subscription.
        /// </summary>
        private void Channel_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (object o in e.NewItems)
                    {
                        this.HookChannel(o as IPWChannel);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (object o in e.OldItems)
                    {
                        this.UnhookChannel(o as IPWChannel);
                    }
                    break;
                case NotifyCollectionChangedAction.Replace:
                    foreach (object o in e.OldItems)
                    {
                        this.UnhookChannel(o as IPWChannel);
                    }
                    foreach (object o in e.NewItems)
                    {
                        this.HookChannel(o as IPWChannel);
                    }
                    break;
                // Move and Reset carry no handling here; they are only reported through a
                // diagnostic assertion.
                case NotifyCollectionChangedAction.Move:
                case NotifyCollectionChangedAction.Reset:
                default:
                    DiagnosticsLogger.Assert(false, "Unexpected action on channel provider channel collection: " + e.Action.ToString());
                    break;
            }
        }

        /// <summary>
        /// Re-evaluates every channel now in the provider, including channels that existed before
        /// the collection subscription and were never hooked.
        /// </summary>
        internal void UpdateGroupOnAllChannels()
        {
            ReadOnlyObservableCollection<IPWChannel> channels = _provider?.Channels;
            if (channels == null)
            {
                return;
            }

            foreach (IPWChannel channel in channels)
            {
                UpdateGroupOnChannel(channel);
            }
        }

        /// <summary>
        /// A channel with a setup goes to the fast or slow group. A channel without a setup whose
        /// recorder sits in either PowerWizard group, and which no other channel with a setup uses,
        /// gets a new unnamed group. In every other case nothing moves.
        /// </summary>
        private void UpdateGroupOnChannel(IPWChannel powerWizardChannel)
        {
            if (powerWizardChannel == null)
            {
                return;
            }

            IGHSItem channel = powerWizardChannel as IGHSItem;
            if (channel == null)
            {
                return;
            }

            // Get the corresponding acquisition group from the chosen PowerWizard sample rate
            CtrlGroup powerWizardGroup = null;
            if (powerWizardChannel.Setup == null)
            {
                // if channel setup changes from PW setup to no setup, check if recorder is still used
                // by other PW channels, otherwise create a new group in which it can be moved
                // this is handled here in channel observer

                IReadOnlyList<IPWChannel> channels = new List<IPWChannel>(_provider?.Channels);

                if (!RecorderUsed(channel.Recorder, channels))
                {
                    string groupName = channel?.Recorder?.Group?.Name;
                    if (string.Compare(groupName, "ePowerGroupSlow") == 0
                    || string.Compare(groupName, "ePowerGroup") == 0)
                    {
                        // Each call creates another group with an empty name.
                        powerWizardGroup = _acquisitionSystem?.Groups?.CreateGroup(string.Empty);
                    }
                }
            }
            else
            {
                powerWizardGroup = GetPowerWizardGroupFromChannel(channel);
            }

            if (powerWizardGroup != null)
            {
                // Set the recorder's group if necessary
                if (powerWizardGroup != channel?.Recorder?.Group)
                {
                    // We need to ensure this is done in the MTA
                    // Recorder.Group will throw an exception for security reasons if not done in MTA
                    _mtaQueue.Enqueue(() =>
                    {
                        // Runs later on the queue and captures channel and powerWizardGroup, so it
                        // assigns whatever Recorder the channel has at that time.
                        channel.Recorder.Group = powerWizardGroup;
                    });
                }
            }
        }

        private void Channel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IPWChannel.Setup):
                    UpdateGroupOnChannel(sender as IPWChannel);
                    break;
                default:
                    // Nothing to do here
                    break;
            }
        }

        /// <summary>
        /// Only channels that have a Setup count as users, so a recorder whose channels all lack a
        /// setup is free to leave the PowerWizard groups.
        /// </summary>
        bool RecorderUsed(CtrlRecorder recorder, IReadOnlyList<IPWChannel> powerWizardChannels)
        {
            if (recorder == null)
            {
                return false;
            }

            if (powerWizardChannels == null)
            {
                return false;
            }

            foreach (IPWChannel channel in powerWizardChannels)
            {
                if (channel?.Setup != null)
                {
                    IGHSItem channelUnit = channel as IGHSItem;
                    if (channelUnit != null && channelUnit.Recorder == recorder)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// The group is decided per recorder: if any channel on the same recorder needs the lower
        /// rate, the channel goes to the slow group. For example, if recorder R carries fast
        /// channel A and channel B with Ext_LowerSampleRate, evaluating A also returns true.
        /// </summary>
        bool RequiresSlowGroup(IGHSItem channel)
        {
            if (channel == null)
            {
                return false;
            }

            // The cast selects the IPWChannel overload; a channel that is not an IPWChannel passes
            // null and yields false.
            if (RequiresSlowGroup(channel as IPWChannel))
            {
                return true;
            }

            CtrlRecorder recorder = channel.Recorder;
            if (recorder == null)
            {
                return false;
            }

            IReadOnlyList<IPWChannel> channels = new List<IPWChannel>(_provider?.Channels);
            foreach (IPWChannel chn in channels)
            {
                IGHSItem ghsItem = chn as IGHSItem;
                if (ghsItem != null && ghsItem.Recorder == recorder && RequiresSlowGroup(chn))
                {
                    return true;
                }
            }

            return false;
        }

        bool RequiresSlowGroup(IPWChannel channel)
        {
            // A missing Setup or formula list counts as not needing the slow group.
            if (channel != null && (channel.Setup?.OptionalFormulas?.Contains(PWOptionalFormulas.Ext_LowerSampleRate) ?? false))
            {
                return true;
            }

            return false;
        }

        private CtrlGroup GetPowerWizardGroupFromChannel(IGHSItem channel)
        {
            if (RequiresSlowGroup(channel))
            {
                return GetPowerWizardGroupSlow();
            }
            else
            {
                return GetPowerWizardGroupFast();
            }
        }

        /// <summary>
        /// Looks the group up by name and creates it if it is missing; this returns null only when
        /// there is no acquisition system or group collection.
        /// </summary>
        private CtrlGroup GetPowerWizardGroupFast()
        {
            CtrlGroup group = _acquisitionSystem?.Groups?["ePowerGroup"];
            if (group == null)
            {
                group = _acquisitionSystem?.Groups?.CreateGroup("ePowerGroup");
            }

            return group;
        }

        private CtrlGroup GetPowerWizardGroupSlow()
        {
            CtrlGroup group = _acquisitionSystem?.Groups?["ePowerGroupSlow"];
            if (group == null)
            {
                group = _acquisitionSystem?.Groups?.CreateGroup("ePowerGroupSlow");
            }

            return group;
        }

        /// <summary>
        /// Releases the subscriptions in this order: the channel collection, the restrictor, each
        /// group's events, then the group collection's events. The references are then dropped.
        /// </summary>
        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                if (_channelsCollectionChanged != null)
                {
                    _channelsCollectionChanged.CollectionChanged -= Channel_CollectionChanged;
                }

                _capaRestrictor.Dispose();

                if (_groups != null)
                {
                    // unhook all groups
                    foreach (CtrlGroup group in _groups)
                    {
                        UnhookGroup(group);
                    }
                }

                UnhookGroups(_groups);
                _groups = null;
                _powerWizardGroupFast = null;
                _powerWizardGroupSlow = null;
                _acquisitionSystem = null;
            }

            base.DisposeInternal(disposing);
        }

        /// <summary>
        /// The setter clips the value to the enabled list, returns early if it is unchanged, then
        /// stores it, pushes it to the fast group and notifies. With no fast group, the list passed
        /// to the clip is empty.
        /// </summary>
        internal double AcquisitionSampleRateFast
        {
            get { return this._acquisitionSampleRateFast; }
            set
            {
                double newValue = GetClippedSampleRate(AvailableAcquisitionSampleRatesFast, value);
                if (this._acquisitionSampleRateFast == newValue)
                {
                    return;
                }
                this._acquisitionSampleRateFast = newValue;

                if (_powerWizardGroupFast != null)
                {
                    _powerWizardGroupFast.HighSamplingFrequency = _acquisitionSampleRateFast;
                }

                NotifyPropertyChanged(nameof(this.AcquisitionSampleRateFast));
            }
        }

        /// <summary>
        /// How a value falls between list entries, or against an empty list, is decided by
        /// ChannelHelper.ClipToListValue.
        /// </summary>
        double GetClippedSampleRate(IReadOnlyList<double> availableAcquisitionSampleRates, double value)
        {
            return ChannelHelper.ClipToListValue(value, availableAcquisitionSampleRates);
        }

        /// <summary>
        /// Mirrors AcquisitionSampleRateFast, but works against the slow group and its enabled
        /// speeds.
        /// </summary>
        internal double AcquisitionSampleRateSlow
        {
            get { return this._acquisitionSampleRateSlow; }
            set
            {
                double newValue = GetClippedSampleRate(AvailableAcquisitionSampleRatesSlow, value);
                if (this._acquisitionSampleRateSlow == newValue)
                {
                    return;
                }
                this._acquisitionSampleRateSlow = newValue;

                if (_powerWizardGroupSlow != null)
                {
                    _powerWizardGroupSlow.HighSamplingFrequency = _acquisitionSampleRateSlow;
                }

                NotifyPropertyChanged(nameof(AcquisitionSampleRateSlow));
            }
        }

        internal IReadOnlyList<double> AvailableAcquisitionSampleRatesFast
        {
            get { return GetAvailableAcquisitionSampleRates(_powerWizardGroupFast); }
        }

        internal IReadOnlyList<double> AvailableAcquisitionSampleRatesSlow
        {
            get { return GetAvailableAcquisitionSampleRates(_powerWizardGroupSlow); }
        }

        /// <summary>
        /// Builds the list from the group's capability value list. It keeps only entries that are
        /// doubles and whose enabled flag is not eentNotEnabled, and it walks the array by its own
        /// bounds so a non-zero lower bound also works. With a null group, GetCapabilities is not
        /// called and the value stays Capabilities.NotSupported.
        /// </summary>
        internal static IReadOnlyList<double> GetAvailableAcquisitionSampleRates(CtrlGroup group)
        {
            List<double> returnList = new List<double>();

            Capabilities availableSampleRates = Capabilities.NotSupported;
            group?.GetCapabilities(CtrlGroupCapabilities.ccAvailableSamplingSpeeds, out availableSampleRates);

            if (availableSampleRates.ValueListItems != null)
            {
                for (int i = availableSampleRates.ValueListItems.GetLowerBound(0);
                    i <= availableSampleRates.ValueListItems.GetUpperBound(0); i++)
                {
                    object sRate = availableSampleRates.ValueListItems.GetValue(i);
                    if (sRate != null)
                    {
                        if (sRate is double hRate && (CtrlEntryEnabled)availableSampleRates.ValueListItemsEnabled.GetValue(i)
                            != CtrlEntryEnabled.eentNotEnabled)
                        {
                            returnList.Add(hRate);
                        }
                    }
                }
            }
            return returnList;
        }

        /// <summary>
        /// Adopts the groups that already exist, with initialize set so that each PowerWizard group
        /// receives the current sample rate whatever its recorder count.
        /// </summary>
        internal void Initialize()
        {
            if (_groups != null)
            {
                foreach (CtrlGroup group in _groups)
                {
                    Groups_GroupAdded(_groups, group, true);
                }
            }
        }
    }
}
