/*
 * Models a measurement point on a block connector. It keeps one replaceable measurement method and
 * a cycle provider, forwards formula generation, deferral and channel re-attachment to them, and
 * derives validity from its enabled flag and the method's own reasons. Two separate lists track
 * measurement-point users and efficiency blocks. Property-change events keep bound views in step:
 * Name also raises Identifier, and Enabled also raises Valid. Its state round-trips through
 * ISerializable under fixed keys, and disposal releases the method and clears both user lists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using Perception.Core.Property;
using Perception.Core.Serialization;
using Perception.MU.Interfaces;
using Perception.PowerWizard.Data.CycleDetector;
using Perception.PowerWizard.Data.Properties;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data
{
    /// <summary>
    /// The place on a block connector where power is measured: it holds the measurement method
    /// and the cycle provider its formulas run on, and serves efficiency blocks as an input or
    /// output power.
    /// </summary>
    [Serializable]
    public class MeasurementPoint : PropertyChanged, IPWMeasurementPoint, IPWEfficiencyItem, IPWCycleProviderUser, ISerializable
    {
        /// <summary>
        /// Prefix of the default names; it is also the fallback name when saved data has no name.
        /// </summary>
        const string NAME_PREFIX = "M";

        /// <summary>
        /// Serialization keys. Renaming one changes the key that is written and read, so data saved
        /// under the old key no longer matches.
        /// </summary>
        const string serName = "MeasurementPoint.Name";
        const string serEnabled = "MeasurementPoint.Enabled";
        const string serParent = "MeasurementPoint.Parent";
        const string serMeasurementMethod = "MeasurementPoint.MeasurementMethod";
        const string serCycleProvider = "MeasurementPoint.CycleProvider";
        const string serUserDefinedFormulaNames = "MeasurementPoint.UserDefinedFormulaNames";

        /// <summary>
        /// The number of the next point's default name ("M1", "M2", ...).
        /// </summary>
        internal static int s_NameCounter = 1;

        IPWBlockConnector _parent;
        string _name;
        bool _enabled = true;
        IPWMeasurementMethod _measurementMethod;
        IPWCycleProvider _cycleProvider;
        /// <summary>
        /// Users registered through IPWMeasurementPointUser. They are kept apart from the
        /// efficiency blocks, which register through the explicit IPWEfficiencyItem members.
        /// </summary>
        readonly List<IPWMeasurementPointUser> _users = new List<IPWMeasurementPointUser>();
        readonly List<IPWEfficiencyBlock> _efficiencyUsers = new List<IPWEfficiencyBlock>();
        /// <summary>
        /// The initializer also runs before the deserialization constructor, so that constructor
        /// can pass this empty dictionary as its fallback.
        /// </summary>
        ObservableDictionary<string, string> _userDefinedFormulaNames = new ObservableDictionary<string, string>();

        public MeasurementPoint(IPWBlockConnector parent)
        {
            _parent = parent;
            // Post-increment: the first point gets M1 and the shared counter then stands at 2.
            // Nothing in this class resets the counter, so names keep rising across all points
            // created.
            _name = NAME_PREFIX + s_NameCounter++;
        }

        /// <summary>
        /// Restores a point from saved data. s_NameCounter is not advanced, and both user lists
        /// start empty, so registrations are not restored.
        /// </summary>
        protected MeasurementPoint(SerializationInfo info, StreamingContext context)
        {
            _name = SerializationHelper.GetValue(info, serName, NAME_PREFIX);
            _enabled = SerializationHelper.GetValue(info, serEnabled, true);
            _parent = SerializationHelper.GetValue<IPWBlockConnector>(info, serParent, null);
            _measurementMethod = SerializationHelper.GetValue<IPWMeasurementMethod>(info, serMeasurementMethod, null);
            _cycleProvider = SerializationHelper.GetValue<IPWCycleProvider>(info, serCycleProvider, null);
            _userDefinedFormulaNames = SerializationHelper.GetValue(info, serUserDefinedFormulaNames, _userDefinedFormulaNames);
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(serName, _name);
            info.AddValue(serEnabled, _enabled);
            info.AddValue(serParent, _parent, typeof(IPWBlockConnector));
            info.AddValue(serMeasurementMethod, _measurementMethod, typeof(IPWMeasurementMethod));
            info.AddValue(serCycleProvider, _cycleProvider, typeof(IPWCycleProvider));
            info.AddValue(serUserDefinedFormulaNames, _userDefinedFormulaNames, typeof(ObservableDictionary<string, string>));
        }

        #region IPWMeasurementPoint

        public string Name
        {
            get { return _name; }
            set
            {
                // Assigning an equal value raises nothing; a change also raises Identifier,
                // because Identifier reads the same field.
                if (_name != value)
                {
                    _name = value;
                    NotifyPropertyChanged(nameof(Name));
                    NotifyPropertyChanged(nameof(Identifier));
                }
            }
        }

        /// <summary>
        /// The group name of the point's formulas: its name.
        /// </summary>
        public string Identifier { get { return _name; } }

        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                // Enabled decides the first invalid reason, so Valid is raised alongside it.
                if (_enabled != value)
                {
                    _enabled = value;
                    NotifyPropertyChanged(nameof(Enabled));
                    NotifyPropertyChanged(nameof(Valid));
                }
            }
        }

        public IPWBlockConnector Parent { get { return _parent; } }

        public IPWMeasurementMethod MeasurementMethod { get { return _measurementMethod; } }

        /// <summary>
        /// Replaces the measurement method by a new one of the given kind (none for null).
        /// </summary>
        public void CreateMeasurementMethod(IPWMeasurementMethodInfo measurementMethodInfo, IPWHardwareManager powerwizardChannelManager)
        {
            // The old method is disposed only after the new one has been created and stored; if
            // creation throws, the old method stays. A null info sets no method and still disposes
            // the old one.
            IPWMeasurementMethod old = _measurementMethod;
            _measurementMethod = measurementMethodInfo?.CreateMeasurementMethod(powerwizardChannelManager, this);
            (old as IDisposable)?.Dispose();
            NotifyPropertyChanged(nameof(MeasurementMethod));
            // Valid is raised because a missing method is itself an invalid reason.
            NotifyPropertyChanged(nameof(Valid));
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

        /// <summary>
        /// The method's formulas, on the cycles of the point's cycle provider; nothing while the
        /// point is disabled.
        /// </summary>
        public void GenerateFormulas(bool rtfdb, Dictionary<string, Dictionary<string, string>> userDefinedFormulas)
        {
            // A disabled point clears the method's existing formulas instead of generating new
            // ones; with no method, nothing happens either way.
            if (!_enabled)
            {
                _measurementMethod?.ClearFormulas(rtfdb);
                return;
            }
            _measurementMethod?.GenerateFormulas(_cycleProvider, rtfdb, userDefinedFormulas);
        }

        public void BeginDefer()
        {
            _measurementMethod?.OnBeginDefer();
        }

        public void EndDefer()
        {
            _measurementMethod?.OnEndDefer();
        }

        /// <summary>
        /// Each read rebuilds the full reason list.
        /// </summary>
        public bool Valid { get { return InvalidReasons.Count == 0; } }

        public IReadOnlyCollection<string> InvalidReasons
        {
            get
            {
                List<string> reasons = new List<string>();
                // Only one branch applies: being disabled hides the missing-method reason, and the
                // method's own reasons appear only when the point is enabled and has a method. A
                // null list from the method counts as empty.
                if (!_enabled)
                {
                    reasons.Add(Resources.IDS_ERROR_MEASUREMENT_NOT_ENABLED);
                }
                else if (_measurementMethod == null)
                {
                    reasons.Add(Resources.IDS_ERROR_NO_MEASUREMENT_METHOD);
                }
                else
                {
                    reasons.AddRange(_measurementMethod.InvalidReasons ?? new List<string>());
                }
                return reasons;
            }
        }

        public int RegisterUser(IPWMeasurementPointUser measurementPointUser)
        {
            // Null and duplicate users are ignored. The return value is the count after the call,
            // so registering the same first user twice returns 1 both times.
            if (measurementPointUser != null && !_users.Contains(measurementPointUser))
            {
                _users.Add(measurementPointUser);
            }
            return _users.Count;
        }

        public int UnregisterUser(IPWMeasurementPointUser measurementPointUser)
        {
            // Removing a null or unknown user changes nothing and just returns the count.
            _users.Remove(measurementPointUser);
            return _users.Count;
        }

        public IReadOnlyList<IPWMeasurementPointUser> RegisteredUsers { get { return _users; } }

        /// <summary>
        /// The linked cycle providers that take their cycles from this point.
        /// </summary>
        IEnumerable<CycleDetectorLinked> LinksToThis
        {
            get
            {
                // Walks from connector to block, diagram and setup; a missing link anywhere yields
                // no providers. ToList fixes the matches before RemoveAllCycleProviderLinks clears
                // their Link.
                IPWSetup setup = _parent?.Block?.Diagram?.PowerWizardSetup;
                return (setup?.CycleDetectorManager?.ExistingCycleProviders ?? Enumerable.Empty<IPWCycleProvider>())
                       .OfType<CycleDetectorLinked>().Where(link => link.Link == this).ToList();
            }
        }

        /// <summary>
        /// Unlinks every linked cycle provider that takes its cycles from this point.
        /// </summary>
        public bool RemoveAllCycleProviderLinks()
        {
            // Returns true if at least one link was cleared, and false if none pointed here.
            bool removed = false;
            foreach (CycleDetectorLinked link in LinksToThis)
            {
                link.Link = null;
                removed = true;
            }
            return removed;
        }

        /// <summary>
        /// Whether other points take their cycles from this one, and which.
        /// </summary>
        public bool IsCycleProviderLinkSource(out IList<IPWCycleProviderUser> cycleProviderUsers)
        {
            // A point counts as a user when its own cycle provider is one of the links to this
            // point. Only points that also implement IPWCycleProviderUser are returned, and
            // without a diagram the result is false.
            var links = new HashSet<IPWCycleProvider>(LinksToThis);
            cycleProviderUsers = (_parent?.Block?.Diagram?.SortedMeasurementPoints ?? new List<IPWMeasurementPoint>())
                                 .Where(point => point.CycleProvider != null && links.Contains(point.CycleProvider))
                                 .OfType<IPWCycleProviderUser>().ToList();
            return cycleProviderUsers.Count > 0;
        }

        public void ReAttachChannels(Dictionary<string, IPWChannelFormulaInput> channelConfig)
        {
            // The method re-binds its channels from the map; the cycle provider does so too when
            // it is a detector.
            _measurementMethod?.ReAttachChannels(channelConfig);
            (_cycleProvider as IPWCycleDetector)?.ReAttachChannels(channelConfig);
        }

        /// <summary>
        /// No main-meter setup is kept for a measurement point here (only the efficiency blocks
        /// keep one, EfficiencyBlockMainMetersSetup).
        /// </summary>
        public IPWMainMeterSetup MainMetersSetup { get { return null; } }

        public ObservableDictionary<string, string> UserDefinedFormulaNames
        {
            get { return _userDefinedFormulaNames; }
            set
            {
                // A null assignment is replaced by an empty dictionary; the event is raised even
                // when the same instance is set again.
                _userDefinedFormulaNames = value ?? new ObservableDictionary<string, string>();
                NotifyPropertyChanged(nameof(UserDefinedFormulaNames));
            }
        }

        /// <summary>
        /// The measurement-uncertainty settings of the method are complete.
        /// </summary>
        public bool ValidMU
        {
            // False when the method does not implement IMUSettings; a ValidMUSettings value of 0
            // counts as complete.
            get { return _measurementMethod is IMUSettings settings && settings.ValidMUSettings == 0; }
        }

        public void SetSharedAmbTemp(bool shareAmbTemp, double minAmbTemp, double maxAmbTemp)
        {
            // Methods without common uncertainty settings are left alone. When sharing is off,
            // only the flag is written and the stored temperatures keep their values.
            if (_measurementMethod is IMUCommonUserSettings settings)
            {
                settings.ShareAmbientTemp = shareAmbTemp;
                if (shareAmbTemp)
                {
                    settings.MinAmbientTemp = minAmbTemp;
                    settings.MaxAmbientTemp = maxAmbTemp;
                }
            }
        }

        #endregion

        #region IPWEfficiencyItem

        void IPWEfficiencyItem.RegisterUser(IPWEfficiencyBlock efficiencyBlock)
        {
            // Same null and duplicate checks as RegisterUser, but no count is returned.
            if (efficiencyBlock != null && !_efficiencyUsers.Contains(efficiencyBlock))
            {
                _efficiencyUsers.Add(efficiencyBlock);
            }
        }

        void IPWEfficiencyItem.UnRegisterUser(IPWEfficiencyBlock efficiencyBlock)
        {
            _efficiencyUsers.Remove(efficiencyBlock);
        }

        IReadOnlyList<IPWEfficiencyBlock> IPWEfficiencyItem.RegisteredUsers { get { return _efficiencyUsers; } }

        IPWFormulaInput IPWEfficiencyItem.GetActivePower(bool rtfdb)
        {
            // Null when the point has no method.
            return _measurementMethod?.GetActivePower(rtfdb);
        }

        IPWFormulaDatabase IPWEfficiencyItem.Database(bool rtfdb)
        {
            // Null when there is no method or the method has no setup.
            return _measurementMethod?.ConfigSetup?.GetDatabase(rtfdb);
        }

        #endregion

        protected override void DisposeInternal(bool disposing)
        {
            // The owned method is disposed, while the cycle provider is only dropped, not
            // disposed.
            if (disposing)
            {
                (_measurementMethod as IDisposable)?.Dispose();
                _measurementMethod = null;
                _cycleProvider = null;
                _users.Clear();
                _efficiencyUsers.Clear();
            }
            base.DisposeInternal(disposing);
        }
    }
}
