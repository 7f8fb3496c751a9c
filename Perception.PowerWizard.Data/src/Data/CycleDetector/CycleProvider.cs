using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Perception.Core.Property;
using Perception.Core.Serialization;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.CycleDetector
{
    /// <summary>
    /// A source of cycles for the measurement methods: builds the cycle master, cycle check and
    /// cycle frequency formulas in a formula database. The derived classes say how the cycles are
    /// found (level crossings, a fixed interval, an event channel, ...).
    /// </summary>
    [Serializable]
    internal abstract class CycleProvider : PropertyChanged, IPWCycleProvider, IPWConfigViaKeyValuePairs, ISerializable
    {
        const string serParent = "CycleProvider.Parent";
        const string serInformationType = "CycleProvider.InformationType";
        const string serIdentifier = "CycleProvider.Identifier";

        IPWCycleProviderManager _parent;
        IPWCycleProviderInfo _information;
        Type _informationType;
        string _identifier;

        /// <summary>
        /// The formulas made by the last <see cref="GenerateFormulas"/> per database:
        /// cycle master, cycle check and cycle frequency.
        /// </summary>
        readonly Dictionary<IPWFormulaDatabase, Tuple<IPWFormulaInput, IPWFormulaInput, IPWFormulaInput>> _generated =
            new Dictionary<IPWFormulaDatabase, Tuple<IPWFormulaInput, IPWFormulaInput, IPWFormulaInput>>();

        /// <summary>The databases holding the formulas in the provider's own region (see <see cref="GetCycleFormulas"/>).</summary>
        readonly HashSet<IPWFormulaDatabase> _ownRegion = new HashSet<IPWFormulaDatabase>();

        protected CycleProvider(IPWCycleProviderManager parent, IPWCycleProviderInfo info)
        {
            _parent = parent;
            _information = info;
            _informationType = info?.GetType();
            _identifier = (parent as CycleProviderManager)?.GetUniqueIdentifier(info) ?? info?.Name;
        }

        protected CycleProvider(SerializationInfo info, StreamingContext context)
        {
            _parent = SerializationHelper.GetValue<IPWCycleProviderManager>(info, serParent, null);
            _informationType = SerializationHelper.GetValue<Type>(info, serInformationType, null);
            _identifier = SerializationHelper.GetValue<string>(info, serIdentifier, null);
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            GetObjectData(info, context);
        }

        protected virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(serParent, _parent, typeof(IPWCycleProviderManager));
            info.AddValue(serInformationType, _informationType, typeof(Type));
            info.AddValue(serIdentifier, _identifier);
        }

        /// <summary>
        /// Called once the whole setup is deserialized, when the parent can be reached.
        /// </summary>
        protected void OnDeserialization()
        {
            if (_information == null)
            {
                _information = (_parent as CycleProviderManager)?.GetProviderInfo(_informationType);
            }
        }

        #region Properties

        /// <summary>
        /// The manager this provider belongs to.
        /// </summary>
        public IPWCycleProviderManager Parent { get { return _parent; } }

        /// <summary>
        /// The description of the kind of provider.
        /// </summary>
        public IPWCycleProviderInfo Information
        {
            get
            {
                OnDeserialization();
                return _information;
            }
        }

        /// <summary>
        /// The unique name of this provider, used as group name of its formulas.
        /// </summary>
        public string Identifier { get { return _identifier; } }

        /// <summary>
        /// The channel of a detector or event provider; null for the others.
        /// </summary>
        IPWChannel IPWCycleProvider.Source
        {
            get { return (this as IPWCycleDetector)?.Source ?? (this as CycleEventBase)?.Source; }
        }

        /// <summary>
        /// The linked measurement point of a link; null for the others.
        /// </summary>
        IPWMeasurementPoint IPWCycleProvider.Link
        {
            get { return (this as IPWCycleProviderLink)?.Link; }
        }

        /// <summary>
        /// The diagram of the setup the provider belongs to.
        /// </summary>
        protected Diagram Diagram { get { return _parent?.Parent?.Diagram as Diagram; } }

        protected abstract bool Valid { get; }

        protected abstract IReadOnlyCollection<string> InvalidReasons { get; }

        #endregion

        #region Formulas

        /// <summary>
        /// Builds the cycle formulas in <paramref name="database"/>; the returned cycle master
        /// marks the cycles.
        /// </summary>
        public IPWFormulaInput GenerateFormulas(IPWFormulaDatabase database, IPWFormulaInput referenceChannel, out IReadOnlyList<IPWFormulaOperation> operations,
                                                out IPWFormulaInput cycleCheck, out IPWFormulaInput cycleFreq)
        {
            operations = new List<IPWFormulaOperation>();
            cycleCheck = null;
            cycleFreq = null;
            if (database?.FormulaFactory == null)
            {
                return null;
            }
            if (database.FormulaFactory.IsRTFDB)
            {
                CleanupRTFDBFormulas();
            }
            // Built again (by a measurement method, in its region): the provider's own region goes.
            if (_ownRegion.Remove(database))
            {
                database.AddRegionToRemove(Identifier);
            }
            IPWFormulaInput cycleMaster = CreateFormulas(database, referenceChannel, out operations, out cycleCheck, out cycleFreq);
            _generated[database] = Tuple.Create(cycleMaster, cycleCheck, cycleFreq);
            return cycleMaster;
        }

        IPWFormulaInput IPWCycleProvider.GetCycleFormulas(IPWFormulaDatabase database, out IPWFormulaInput cycleCheck, out IPWFormulaInput cycleFreq, out IPWFormulaInput cycleCount)
        {
            return GetCycleFormulas(database, out cycleCheck, out cycleFreq, out cycleCount);
        }

        /// <summary>
        /// The cycle formulas in <paramref name="database"/>. When no measurement method made them
        /// yet, they are built and deployed in the provider's own region.
        /// </summary>
        protected virtual IPWFormulaInput GetCycleFormulas(IPWFormulaDatabase database, out IPWFormulaInput cycleCheck, out IPWFormulaInput cycleFreq, out IPWFormulaInput cycleCount)
        {
            cycleCount = null;
            if (database != null && _generated.TryGetValue(database, out Tuple<IPWFormulaInput, IPWFormulaInput, IPWFormulaInput> formulas))
            {
                cycleCheck = formulas.Item2;
                cycleFreq = formulas.Item3;
                return formulas.Item1;
            }
            IPWFormulaInput cycleMaster = GenerateFormulas(database, null, out IReadOnlyList<IPWFormulaOperation> operations, out cycleCheck, out cycleFreq);
            if (cycleMaster != null)
            {
                database.DeployRegion(Identifier, operations, null);
                _ownRegion.Add(database);
            }
            return cycleMaster;
        }

        /// <summary>
        /// Builds the formulas; see <see cref="GenerateFormulas"/>.
        /// </summary>
        protected abstract IPWFormulaInput CreateFormulas(IPWFormulaDatabase database, IPWFormulaInput referenceChannel, out IReadOnlyList<IPWFormulaOperation> operations,
                                                          out IPWFormulaInput cycleCheck, out IPWFormulaInput cycleFreq);

        /// <summary>
        /// Drops the references to the real-time formulas before they are built again.
        /// </summary>
        internal virtual void CleanupRTFDBFormulas()
        {
            foreach (IPWFormulaDatabase database in new List<IPWFormulaDatabase>(_generated.Keys))
            {
                if (database.FormulaFactory?.IsRTFDB == true)
                {
                    _generated.Remove(database);
                }
            }
        }

        /// <summary>
        /// Applies units and colours to the real-time formulas again.
        /// </summary>
        protected virtual void UpdateOperationPropertiesRTFDB()
        {
        }

        /// <summary>
        /// Makes a running real-time formula take its default again instead of the value last
        /// written to fieldbus slot <paramref name="fieldbusIndex"/>. The fieldbus values live in
        /// the mainframe; the formula databases handed to this part offer no access to them, so
        /// nothing is held here to reset.
        /// </summary>
        protected void ResetSpecificScalarInFieldbus(int fieldbusIndex)
        {
        }

        /// <summary>
        /// The span of a channel's measuring range, NaN for a channel without span.
        /// </summary>
        protected static double GetSpan(IPWChannel channel)
        {
            if (channel is IPWVoltageChannel voltage)
                return voltage.Span;
            if (channel is IPWCurrentChannel current)
                return current.Span;
            if (channel is IPWAnalogTorqueChannel torque)
                return torque.Span;
            if (channel is IPWAnalogSpeedChannel speed)
                return speed.Span;
            return double.NaN;
        }

        #endregion

        #region Setup description

        protected abstract string GetSetupDescription();

        public override string ToString()
        {
            return GetSetupDescription();
        }

        #endregion

        #region IPWConfigViaKeyValuePairs

        public abstract void GetConfig(ref Dictionary<string, string> config);

        public abstract void SetConfig(ref Dictionary<string, string> config);

        #endregion

        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                _generated.Clear();
                _ownRegion.Clear();
            }
            base.DisposeInternal(disposing);
        }
    }
}
