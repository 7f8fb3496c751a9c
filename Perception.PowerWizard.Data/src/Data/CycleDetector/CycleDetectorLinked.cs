/*
 * Makes a cycle provider that builds no formulas of its own and borrows the cycles of the provider
 * on another measurement point. The linked point is watched through INotifyPropertyChanged, so a
 * change of its cycle provider is reported as a change of Link and listeners can check validity
 * again. When formulas are built, the linked provider's GetCycleFormulas either returns what it
 * already made in that database or builds and deploys them in its own region. The link is
 * serialized with the base data and hooked again on deserialization.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using Perception.Core.Serialization;
using Perception.PowerWizard.Data.Properties;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.CycleDetector
{
    /// <summary>
    /// Takes its cycles from the cycle provider of another measurement point, so both points
    /// compute over the same cycles.
    /// </summary>
    [Serializable]
    internal class CycleDetectorLinked : CycleProvider, IPWCycleProviderLink, ISerializable
    {
        const string serLink = "CycleDetectorLinked.Link";

        IPWMeasurementPoint _link;

        public CycleDetectorLinked(IPWCycleProviderManager parent, IPWCycleProviderInfo info)
            : base(parent, info)
        {
        }

        protected CycleDetectorLinked(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // A missing entry leaves no link; hooking null does nothing because the type test
            // fails.
            _link = SerializationHelper.GetValue<IPWMeasurementPoint>(info, serLink, null);
            HookLink(_link);
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            GetObjectData(info, context);
        }

        protected override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue(serLink, _link, typeof(IPWMeasurementPoint));
        }

        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                // Removing the handler drops the linked point's reference to this provider through
                // its event.
                UnhookLink(_link);
                _link = null;
            }
            base.DisposeInternal(disposing);
        }

        /// <summary>
        /// The measurement point whose cycle provider gives the cycles.
        /// </summary>
        public IPWMeasurementPoint Link
        {
            get { return _link; }
            set
            {
                // Assigning the same point does nothing; otherwise the old point is unhooked
                // before the new one, so only the current link raises events here.
                if (_link != value)
                {
                    UnhookLink(_link);
                    _link = value;
                    HookLink(_link);
                    NotifyPropertyChanged(nameof(Link));
                }
            }
        }

        void HookLink(IPWMeasurementPoint link)
        {
            if (link is INotifyPropertyChanged inpc)
            {
                inpc.PropertyChanged += OnLinkPropertyChanged;
            }
        }

        void UnhookLink(IPWMeasurementPoint link)
        {
            if (link is INotifyPropertyChanged inpc)
            {
                inpc.PropertyChanged -= OnLinkPropertyChanged;
            }
        }

        void OnLinkPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IPWMeasurementPoint.CycleProvider))
            {
                // The link itself is unchanged, but what it resolves to is not, so Valid and the
                // formulas may now differ.
                NotifyPropertyChanged(nameof(Link));
            }
        }

        /// <summary>
        /// A link to a point whose own provider links back would never find cycles.
        /// </summary>
        IPWCycleProvider LinkedProvider
        {
            get
            {
                IPWCycleProvider provider = _link?.CycleProvider;
                // Any provider that is itself a link is refused, wherever it points, so a chain of
                // links is never followed.
                return provider is IPWCycleProviderLink ? null : provider;
            }
        }

        protected override bool Valid { get { return LinkedProvider != null; } }

        protected override IReadOnlyCollection<string> InvalidReasons
        {
            get
            {
                List<string> reasons = new List<string>();
                // At most one reason is given: either no link at all, or a link whose point has no
                // usable provider.
                if (_link == null)
                {
                    reasons.Add(Resources.IDS_ERROR_NO_LINKED_CYCLE_DETECTOR);
                }
                else if (LinkedProvider == null)
                {
                    reasons.Add(Resources.IDS_ERROR_NO_VALID_LINKED_CYCLE_DETECTOR);
                }
                return reasons;
            }
        }

        /// <summary>
        /// The cycle formulas of the linked provider in the same database.
        /// </summary>
        protected override IPWFormulaInput CreateFormulas(IPWFormulaDatabase database, IPWFormulaInput referenceChannel, out IReadOnlyList<IPWFormulaOperation> operations,
                                                          out IPWFormulaInput cycleCheck, out IPWFormulaInput cycleFreq)
        {
            // The operations list stays empty, so the point using this link adds no cycle
            // operations of its own; a null linked provider leaves all results null.
            operations = new List<IPWFormulaOperation>();
            cycleCheck = null;
            cycleFreq = null;
            // The linked provider's cycle count output is discarded.
            return LinkedProvider?.GetCycleFormulas(database, out cycleCheck, out cycleFreq, out IPWFormulaInput cycleCount);
        }

        public override void GetConfig(ref Dictionary<string, string> config)
        {
            if (config == null)
            {
                config = new Dictionary<string, string>();
            }
            // Only the provider kind's name is written, keyed by the interface name; a null
            // dictionary is replaced by a new one first.
            config[nameof(IPWCycleProvider)] = Information?.Name;
        }

        public override void SetConfig(ref Dictionary<string, string> config)
        {
        }

        protected override string GetSetupDescription()
        {
            return Resources.IDS_CYCLEDETECTOR_TYPE + ":\t" + Resources.IDS_CYCLEDETECTOR_LINKED;
        }
    }
}
