using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Perception.Core;
using Perception.Core.Property;
using Perception.Core.Serialization;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard
{
    /// <summary>
    /// The place of a block connector where power is measured: it holds the measurement method
    /// (which channels, which formulas) and the cycle provider its formulas are averaged over.
    /// </summary>
    [Serializable]
    public class MeasurementPoint : PropertyChanged, IPWMeasurementPoint, IPWCycleProviderUser, IPWEfficiencyItem, ISerializable
    {
        const string serParent = "MeasurementPoint.Parent";
        const string serName = "MeasurementPoint.Name";
        const string serEnabled = "MeasurementPoint.Enabled";
        const string serMeasurementMethod = "MeasurementPoint.MeasurementMethod";
        const string serCycleProvider = "MeasurementPoint.CycleProvider";
        const string serUserDefinedFormulaNames = "MeasurementPoint.UserDefinedFormulaNames";

        readonly IPWBlockConnector _parent;
        string _name;
        bool _enabled = true;
        IPWMeasurementMethod _measurementMethod;
        IPWCycleProvider _cycleProvider;
        ObservableDictionary<string, string> _userDefinedFormulaNames = new ObservableDictionary<string, string>();
        readonly List<IPWMeasurementPointUser> _users = new List<IPWMeasurementPointUser>();
        readonly List<IPWEfficiencyBlock> _efficiencyBlocks = new List<IPWEfficiencyBlock>();
        readonly MeasurementPointMainMetersSetup _mainMetersSetup;

        public MeasurementPoint(IPWBlockConnector parent)
        {
            _parent = parent;
            _name = string.Format("{0}_{1}", parent?.Block?.Name, parent?.Name);
            _mainMetersSetup = new MeasurementPointMainMetersSetup(this);
        }

        protected MeasurementPoint(SerializationInfo info, StreamingContext context)
        {
            _parent = SerializationHelper.GetValue<IPWBlockConnector>(info, serParent, null);
            _name = SerializationHelper.GetValue(info, serName, string.Empty);
            _enabled = SerializationHelper.GetValue(info, serEnabled, true);
            _measurementMethod = SerializationHelper.GetValue<IPWMeasurementMethod>(info, serMeasurementMethod, null);
            _cycleProvider = SerializationHelper.GetValue<IPWCycleProvider>(info, serCycleProvider, null);
            _userDefinedFormulaNames = SerializationHelper.GetValue(info, serUserDefinedFormulaNames, _userDefinedFormulaNames);
            _mainMetersSetup = new MeasurementPointMainMetersSetup(this);
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(serParent, _parent, typeof(IPWBlockConnector));
            info.AddValue(serName, _name);
            info.AddValue(serEnabled, _enabled);
            info.AddValue(serMeasurementMethod, _measurementMethod, typeof(IPWMeasurementMethod));
            info.AddValue(serCycleProvider, _cycleProvider, typeof(IPWCycleProvider));
            info.AddValue(serUserDefinedFormulaNames, _userDefinedFormulaNames, typeof(ObservableDictionary<string, string>));
        }

        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    NotifyPropertyChanged(nameof(Name));
                }
            }
        }

        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled != value)
                {
                    _enabled = value;
                    NotifyPropertyChanged(nameof(Enabled));
                }
            }
        }

        /// <summary>
        /// Replaces the measurement method by a new one made from <paramref name="measurementMethodInfo"/>
        /// (none for null).
        /// </summary>
        public void CreateMeasurementMethod(IPWMeasurementMethodInfo measurementMethodInfo, IPWHardwareManager powerwizardChannelManager)
        {
            (_measurementMethod as IDisposable)?.Dispose();
            _measurementMethod = measurementMethodInfo?.CreateMeasurementMethod(powerwizardChannelManager, this);
            NotifyPropertyChanged(nameof(MeasurementMethod));
        }

        public IPWMeasurementMethod MeasurementMethod => _measurementMethod;

        public void GenerateFormulas(bool rtfdb, Dictionary<string, Dictionary<string, string>> userDefinedFormulas)
        {
            if (_enabled)
            {
                _measurementMethod?.GenerateFormulas(_cycleProvider, rtfdb, userDefinedFormulas);
            }
        }

        public IPWCycleProvider CycleProvider
        {
            get { return _cycleProvider; }
            set
            {
                if (_cycleProvider != value)
                {
                    _cycleProvider = value;
                    NotifyPropertyChanged(nameof(CycleProvider));
                }
            }
        }

        public void BeginDefer() => _measurementMethod?.OnBeginDefer();

        public void EndDefer() => _measurementMethod?.OnEndDefer();

        public IPWBlockConnector Parent => _parent;

        public bool Valid => InvalidReasons.Count == 0;

        public IReadOnlyCollection<string> InvalidReasons
        {
            get
            {
                var reasons = new List<string>();
                if (_measurementMethod == null)
                {
                    reasons.Add(string.Format("{0}: no measurement method", Identifier));
                }
                else if (!_measurementMethod.Valid)
                {
                    reasons.AddRange(_measurementMethod.InvalidReasons ?? new string[0]);
                }
                if (_cycleProvider == null)
                {
                    reasons.Add(string.Format("{0}: no cycle provider", Identifier));
                }
                return reasons;
            }
        }

        public string Identifier => _name;

        public int RegisterUser(IPWMeasurementPointUser measurementPointUser)
        {
            if (measurementPointUser != null && !_users.Contains(measurementPointUser))
            {
                _users.Add(measurementPointUser);
            }
            return _users.Count;
        }

        public int UnregisterUser(IPWMeasurementPointUser measurementPointUser)
        {
            _users.Remove(measurementPointUser);
            return _users.Count;
        }

        public IReadOnlyList<IPWMeasurementPointUser> RegisteredUsers => _users.AsReadOnly();

        void IPWEfficiencyItem.RegisterUser(IPWEfficiencyBlock efficiencyBlock)
        {
            if (efficiencyBlock != null && !_efficiencyBlocks.Contains(efficiencyBlock))
            {
                _efficiencyBlocks.Add(efficiencyBlock);
            }
        }

        void IPWEfficiencyItem.UnRegisterUser(IPWEfficiencyBlock efficiencyBlock) => _efficiencyBlocks.Remove(efficiencyBlock);

        /// <summary>
        /// The efficiency blocks that use this point as an input or output.
        /// </summary>
        IReadOnlyList<IPWEfficiencyBlock> IPWEfficiencyItem.RegisteredUsers => _efficiencyBlocks.AsReadOnly();

        public IPWFormulaInput GetActivePower(bool rtfdb) => _measurementMethod?.GetActivePower(rtfdb);

        public IPWFormulaDatabase Database(bool rtfdb) => _measurementMethod?.ConfigSetup?.GetDatabase(rtfdb);

        /// <summary>
        /// The other measurement points of the diagram.
        /// </summary>
        IEnumerable<IPWMeasurementPoint> OtherMeasurementPoints
        {
            get
            {
                var blocks = _parent?.Block?.Diagram?.Blocks;
                if (blocks == null)
                {
                    return Enumerable.Empty<IPWMeasurementPoint>();
                }
                return blocks.Where(b => b != null).SelectMany(b => b.InAndOutputs)
                    .Select(c => c?.MeasurementPoint).Where(mp => mp != null && mp != this);
            }
        }

        /// <summary>
        /// Unlinks every measurement point whose cycle provider is a link to this one.
        /// </summary>
        public bool RemoveAllCycleProviderLinks()
        {
            bool removed = false;
            foreach (IPWMeasurementPoint measurementPoint in OtherMeasurementPoints.ToList())
            {
                if ((measurementPoint.CycleProvider as IPWCycleProviderLink)?.Link == this)
                {
                    measurementPoint.CycleProvider = null;
                    removed = true;
                }
            }
            return removed;
        }

        /// <summary>
        /// The measurement points whose cycle provider is a link to this one.
        /// </summary>
        public bool IsCycleProviderLinkSource(out IList<IPWCycleProviderUser> cycleProviderUsers)
        {
            cycleProviderUsers = OtherMeasurementPoints
                .Where(mp => (mp.CycleProvider as IPWCycleProviderLink)?.Link == this)
                .OfType<IPWCycleProviderUser>().ToList();
            return cycleProviderUsers.Count > 0;
        }

        public void ReAttachChannels(Dictionary<string, IPWChannelFormulaInput> channelConfig)
        {
            _measurementMethod?.ReAttachChannels(channelConfig);
        }

        public IPWMainMeterSetup MainMetersSetup => _mainMetersSetup;

        public ObservableDictionary<string, string> UserDefinedFormulaNames
        {
            get { return _userDefinedFormulaNames; }
            set
            {
                _userDefinedFormulaNames = value ?? new ObservableDictionary<string, string>();
                NotifyPropertyChanged(nameof(UserDefinedFormulaNames));
            }
        }

        /// <summary>
        /// The uncertainty settings of the method are complete (the method reports them through
        /// IMUSettings where it has them).
        /// </summary>
        public bool ValidMU => ((_measurementMethod as Perception.MU.Interfaces.IMUSettings)?.ValidMUSettings ?? Perception.MU.Interfaces.MUErrors.None) == Perception.MU.Interfaces.MUErrors.None;

        /// <summary>
        /// Hands the diagram's shared ambient temperature range on to the method's uncertainty
        /// settings.
        /// </summary>
        public void SetSharedAmbTemp(bool shareAmbTemp, double minAmbTemp, double maxAmbTemp)
        {
            if (_measurementMethod is Perception.MU.Interfaces.IMUCommonUserSettings settings)
            {
                settings.ShareAmbientTemp = shareAmbTemp;
                settings.MinAmbientTemp = minAmbTemp;
                settings.MaxAmbientTemp = maxAmbTemp;
            }
        }
    }
}
