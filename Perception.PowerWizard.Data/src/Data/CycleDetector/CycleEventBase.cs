/*
 * Makes an abstract cycle provider whose cycles come from the events of a source channel through a
 * cycle-event formula. The source is held either as a live channel or, after loading or after the
 * channel leaves the hardware, as its identifier. The Source getter turns the identifier back into
 * a channel through the hardware manager whenever it can. A handler on the manager's channel
 * collection turns a removed live channel back into an identifier.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Runtime.Serialization;
using Perception.Core.Serialization;
using Perception.PowerWizard.Data.Formula;
using Perception.PowerWizard.Data.Properties;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Shared;

namespace Perception.PowerWizard.Data.CycleDetector
{
    /// <summary>
    /// A cycle provider whose cycles are the events of a channel (e.g. a reference pulse): every
    /// event starts a new cycle.
    /// </summary>
    [Serializable]
    internal abstract class CycleEventBase : CycleProvider
    {
        const string serSource = "CycleEvent.Source";

        /// <summary>
        /// After any change through Source or the collection handler, at most one of these two
        /// holds a value: the live channel or the identifier still to be resolved.
        /// </summary>
        IPWChannel _source;
        IPWChannelID _loadedSourceID;

        protected CycleEventBase(IPWCycleProviderManager parent, IPWCycleProviderInfo info)
            : base(parent, info)
        {
            // The deserialization constructor does not subscribe; a loaded provider subscribes
            // only once the Source getter resolves its channel.
            HookHardwareManager();
        }

        protected CycleEventBase(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            _loadedSourceID = SerializationHelper.GetValue<IPWChannelID>(info, serSource, null);
        }

        protected override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // An unresolved identifier is written back as it is, so saving while the channel is
            // absent keeps the reference.
            info.AddValue(serSource, _source != null ? _source.Identification : _loadedSourceID, typeof(IPWChannelID));
        }

        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                UnhookHardwareManager();
                _source = null;
            }
            base.DisposeInternal(disposing);
        }

        /// <summary>
        /// The channel whose events mark the cycles.
        /// </summary>
        public IPWChannel Source
        {
            get
            {
                // Resolution is retried on every read while an identifier is pending, so it
                // succeeds once the parent chain and the channel are there; Valid and
                // InvalidReasons read Source and so trigger it too.
                if (_source == null && _loadedSourceID != null)
                {
                    _source = HardwareManager?.GetChannelFromID(_loadedSourceID);
                    if (_source != null)
                    {
                        _loadedSourceID = null;
                        // After resolving, the provider watches the collection, so a later removal
                        // turns the channel back into an identifier.
                        HookHardwareManager();
                    }
                }
                return _source;
            }
            set
            {
                if (_source != value)
                {
                    _source = value;
                    // An explicit assignment replaces any pending identifier; assigning null
                    // clears both, so nothing is resolved later.
                    _loadedSourceID = null;
                    NotifyPropertyChanged(nameof(Source));
                }
            }
        }

        IPWHardwareManager HardwareManager { get { return Parent?.Parent?.PowerWizardHardwareManager; } }

        void HookHardwareManager()
        {
            // Unhooking first keeps the handler from being added twice when this runs again.
            UnhookHardwareManager();
            if (HardwareManager?.Channels is INotifyCollectionChanged channels)
            {
                channels.CollectionChanged += OnChannelsCollectionChanged;
            }
        }

        void UnhookHardwareManager()
        {
            if (HardwareManager?.Channels is INotifyCollectionChanged channels)
            {
                channels.CollectionChanged -= OnChannelsCollectionChanged;
            }
        }

        void OnChannelsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // A source removed from the hardware is kept as its identifier until it comes back.
            if (_source != null && e.OldItems != null && e.OldItems.Contains(_source))
            {
                // The identifier is taken before the reference is dropped, so the Source getter
                // can find the channel again once the hardware manager lists it.
                _loadedSourceID = _source.Identification;
                _source = null;
                NotifyPropertyChanged(nameof(Source));
            }
        }

        protected override bool Valid { get { return Source != null; } }

        protected override IReadOnlyCollection<string> InvalidReasons
        {
            get
            {
                List<string> reasons = new List<string>();
                if (Source == null)
                {
                    reasons.Add(Resources.IDS_ERROR_NO_VALID_CYCLE_SOURCE);
                }
                return reasons;
            }
        }

        protected override IPWFormulaInput CreateFormulas(IPWFormulaDatabase database, IPWFormulaInput referenceChannel, out IReadOnlyList<IPWFormulaOperation> operations,
                                                          out IPWFormulaInput cycleCheck, out IPWFormulaInput cycleFreq)
        {
            using (GenericFormulaHelper helper = new GenericFormulaHelper(database.FormulaFactory))
            {
                helper.AddRegionStart("Cycle computation and Cycle check");
                helper.AddComment("START of Computing the CYCLE MASTER");
                IPWFormulaInput source = helper.AddAlias(Identifier + ".Cycle_source", Identifier, Source as IPWFormulaInput);
                IPWFormulaInput cycles = helper.AddAlias(Identifier + ".Cycle_count", Identifier, 1.0);
                IPWFormulaInput direction = helper.AddAlias(Identifier + ".Cycle_direction", Identifier, 1.0);
                IPWFormulaInput timeout = helper.AddAlias(Identifier + ".Cycle_timeout", Identifier, 1.0);
                // Every name is prefixed with Identifier and grouped under it, keeping this
                // provider's formulas apart from others; the source and three constant aliases
                // feed the cycle event.
                IPWFormulaInput cycle_master = helper.AddCycleEvent(Identifier + ".Cycle_Master", Identifier, source, cycles, 0.0, direction, timeout);
                helper.AddComment("END of Computing the CYCLE MASTER");
                helper.AddCommentSeperator(GenericFormulaHelper.Seperators.dash);
                helper.AddComment("START computing the CYCLE CHECK (= cycle frequency) to check for missing/multiple cyles");
                // The cycle check is the frequency of the cycle master, and the Frequency alias
                // exposes the same value under a second name.
                IPWFormulaInput cycle_check = helper.AddCycleFrequency(Identifier + ".Cycle_Check", Identifier, cycle_master);
                IPWFormulaInput cycle_freq = helper.AddAlias(Identifier + ".Frequency", Identifier, cycle_check);
                helper.AddComment("END of Computing the CYCLE CHECK");
                helper.AddRegionEnd("Cycle computation and Cycle check");
                helper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

                GenericFormulaHelper.SetOperationProperties(cycle_master, string.Empty, true, PowerWizardColors.CYCLE_SETTING);
                GenericFormulaHelper.SetOperationProperties(cycle_check, "Hz", true, PowerWizardColors.CYCLE_SETTING);
                GenericFormulaHelper.SetOperationProperties(cycle_freq, "Hz", true, PowerWizardColors.CYCLE_SETTING);
                // The signal types let consumers tell master, check and frequency apart; check and
                // frequency get the unit Hz, and the master gets none.
                cycle_master.SignalType = PWSignalType.CycleMaster;
                cycle_check.SignalType = PWSignalType.CycleCheck;
                cycle_freq.SignalType = PWSignalType.Frequency;

                // The operations are copied before the using block disposes the helper.
                operations = new List<IPWFormulaOperation>(helper.Operations);
                cycleCheck = cycle_check;
                cycleFreq = cycle_freq;
                return cycle_master;
            }
        }

        public override void GetConfig(ref Dictionary<string, string> config)
        {
            if (config == null)
            {
                config = new Dictionary<string, string>();
            }
            config[nameof(IPWCycleProvider)] = Information?.Name;
        }

        public override void SetConfig(ref Dictionary<string, string> config)
        {
        }

        protected override string GetSetupDescription()
        {
            string tab = "\t";
            // Produces two lines: the provider kind, then the source channel's name with its user
            // name in brackets; without a source, both names are empty and only the brackets
            // remain.
            return Resources.IDS_CYCLEDETECTOR_TYPE + ":" + tab + Information?.Name + Environment.NewLine +
                   Resources.IDS_CYCLEDETECTOR_SOURCE + ":" + tab + Source?.Name + " (" + Source?.UserName + ")";
        }
    }
}
