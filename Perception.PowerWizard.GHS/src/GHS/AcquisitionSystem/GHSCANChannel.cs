/*
 * Wraps one GHS recorder CAN channel so the PowerWizard layer can treat it as a channel, a data
 * provider and a data notifier. Identity, colour, units and range come straight from the wrapped
 * CtrlChannel. Samples come from a min/max subscription on the channel's signal data source.
 * StartProviding opens that subscription and StopProviding closes it. Between those two calls,
 * GetData and GetXStep read from it, and its DataAdded events are passed on through
 * IPWDataNotifier.DataAdded. The enabled flag and the data-source name list are cached, and the
 * channel's common-settings event updates or clears those caches.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Perception.Core.Extensions;
using Perception.Core.Property;
using Perception.ILO.Engine;
using Perception.ILO.Interops.Engine;
using Perception.PowerWizard.Interfaces;
using Perception.RTFormulaDatabase.Synchronizer;
using ILO = Perception.ILO;
using DataAddedEventHandler = Perception.PowerWizard.Interfaces.DataAddedEventHandler;

namespace Perception.PowerWizard.GHS.AcquisitionSystem
{
    /// <summary>
    /// Most IPWChannel and IPWDataProvider members are implemented explicitly, so callers reach
    /// them only through the interfaces. The internal Recorder and Enabled members are the
    /// exceptions.
    /// </summary>
    internal class GHSCANChannel : PropertyChanged, IPWChannel, IGHSItem, IPWDataProvider, IPWDataNotifier
    {
        #region - Fields -

        private IPWHardwareProvider _provider;
        /// <summary>
        /// The wrapped hardware channel. Most getters check it for null and fall back to a fixed
        /// value such as "N/A", -1 or Color.Red.
        /// </summary>
        private CtrlChannel _channel;
        private IPWChannelID _identifier;

        private ISubscriptionFactory _subscriptionFactory;
        /// <summary>
        /// Non-null only between a successful StartProviding and the next StopProviding, and every
        /// data read goes through it.
        /// </summary>
        private IMinMaxSubscription _subscription;
        /// <summary>
        /// Lazily filled by Enabled from the channel, then overwritten by the settings-changed
        /// handler whenever the signal-conditioner mode changes.
        /// </summary>
        private bool? _cachedEnable;
        /// <summary>
        /// Filled by the first GetXStep that finds a segment and cleared only when a new
        /// subscription is started.
        /// </summary>
        private double? _cachedXStep;

        /// <summary>
        /// Static, so one pool-entry collection is shared by every instance once any channel has
        /// created it.
        /// </summary>
        private static DataSrcManager.IPoolEntries _poolEntries;

        #endregion
        #region - IPWDataProvider (properties) -
        //
        //  IPWDataProvider (properties)
        //

        private DataProviderProperties _properties;

        #endregion
        #region - IPWChannel (properties) -
        //
        //  IPWChannel (properties)
        //
        #endregion

        internal GHSCANChannel(CtrlChannel channel, IPWHardwareProvider provider)
        {
            _provider = provider;
            _subscriptionFactory = new SubscriptionFactory();
            
            _channel = channel;
            // Subscribes to settings changes so the cached name list and enabled flag follow the
            // hardware. DisposeInternal undoes this through Unhook.
            Hook(_channel);
            
            _identifier = new GHSIdentification(channel);
            _properties = new DataProviderProperties(_identifier?.Identifier);
        }

        private void Hook(CtrlChannel channel)
        {
            channel.SignalConditionerCommonSettingsChanged += OnCommonSettingsChanged;
        }

        private void Unhook(CtrlChannel channel)
        {
            channel.SignalConditionerCommonSettingsChanged -= OnCommonSettingsChanged;
        }

        /// <summary>
        /// When disposing, frees the identifier and detaches from the channel event before base
        /// disposal. An open subscription is not touched here.
        /// </summary>
        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                _identifier?.Dispose();
                Unhook(_channel);
            }
            base.DisposeInternal(disposing);
        }

        #region - Event handlers -

        /// <summary>
        /// Only the bits set in mask are acted on. The other arguments are ignored, apart from
        /// storageEnabled when the mode bit is set.
        /// </summary>
        private void OnCommonSettingsChanged(object sender, CtrlChannelSettingItem mask, CtrlChannelSignalConditionerMode mode, bool storageEnabled, string name, uint primaryColor, uint secondaryColor, string userNote1, string userNote2, string userNote3, string userNote4, bool samplingEnabled)
        {
            // name
            if ((mask & CtrlChannelSettingItem.ctrlChannelSettingName) != 0)
            {
                // A rename can change the data-source names, so the containment cache is dropped
                // and rebuilt on the next ContainsDatasource call.
                _strDataSources = null;
                NotifyPropertyChanged("Name");
            }
            // type
            if ((mask & CtrlChannelSettingItem.ctrlChannelSettingSignalConditionerMode) != 0)
            {
                // On a mode change the new storage-enabled state replaces the cached flag
                // directly, without reading the channel again.
                _cachedEnable = storageEnabled;
                NotifyPropertyChanged("SignalType");
            }
        }

        #endregion
        #region - Exposed properties -

        internal CtrlRecorder Recorder => _channel?.Recorder;

        #endregion
        #region - IGHSItem -

        CtrlMainFrame IGHSItem.Mainframe => Recorder?.MainFrame;

        CtrlRecorder IGHSItem.Recorder => Recorder;

        #endregion
        #region - Containment check -

        List<string> _strDataSources; // cache the set of strings we need to check against...
        /// <summary>
        /// Builds the name list once from the channel's IDataSourceProvider view and reuses it
        /// until a name change clears it. If the channel lacks that interface, the list is empty
        /// and every path returns false.
        /// </summary>
        bool IGHSItem.ContainsDatasource(string poolEntryPath)
        {
            if (_strDataSources == null)
            {
                var datasources = (_channel as RecordingInterface.IDataSourceProvider)?.DataSourceNames;
                _strDataSources = GetList(datasources);
            }
            return _strDataSources.Contains(poolEntryPath);
        }

        /// <summary>
        /// Copies a one-dimensional array of names into a list, honouring a non-zero lower bound.
        /// Elements that are not strings are added as null.
        /// </summary>
        private List<String> GetList(System.Array datasourceName)
        {
            List<String> result = new List<String>();

            if (datasourceName == null)
            {
                return result;
            }

            for (int i = datasourceName.GetLowerBound(0); i <= datasourceName.GetUpperBound(0); i++)
            {
                string s = datasourceName.GetValue(i) as string;
                result.Add(s);
            }

            return result;
        }

        #endregion

        #region - IPWChannel -

        /// <summary>
        /// Name is the physical hardware name, while UserName below is the channel's user-given
        /// name.
        /// </summary>
        string IPWChannel.Name
        {
            get
            {
                if (_channel == null)
                {
                    return "N/A";
                }
                return _channel.PhysicalName;
            }
        }

        string IPWChannel.UserName
        {
            get
            {
                if (_channel == null)
                {
                    return "N/A";
                }
                return _channel.Name;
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

        IPWConfigSetup IPWChannel.Setup { get; set; }

        IPWHardwareProvider IPWChannel.Provider
        {
            get { return _provider; }
        }

        string IPWChannel.Sensor { get; }

        string IPWChannel.Units => _channel?.ScalingUnits;

        PWFilterTypes IPWChannel.FilterType { get; set; }

        double IPWChannel.FilterFrequency { get; set; }

        IReadOnlyList<PWFilterTypes> IPWChannel.AvailableFilterTypes => null;

        IReadOnlyList<double> IPWChannel.AvailableFilterFrequencies => null;

        double IPWChannel.HighestSpan => double.NaN;

        double IPWChannel.LowestSpan => double.NaN;

        bool IPWChannel.InUse
        {
            get { return true; }
        }

        void IPWChannel.SetDefaultSettings()
        {
            _channel?.SetDefaultSettings();
        }

        bool IPWChannel.SupportsCapability(PWCapsInt capability, int requiredValue)
        {
            return false;
        }

        bool IPWChannel.SupportsCapability(PWCapsDouble capability, double requiredValue)
        {
            return false;
        }

        bool IPWChannel.SupportsCapability(PWCapsBool capability, bool requiredValue)
        {
            return false;
        }

        bool IPWChannel.CanCombineWith(IPWChannel other)
        {
            return false;
        }

        bool IPWChannel.IsLogicalCombinationWith(IPWChannel other)
        {
            return false;
        }

        IReadOnlyList<System.Tuple<string, string>> IPWChannel.GetAvailableSensors(PWChannelType channelType, PWSensorRequirementType sensorRequirement)
        {
            return null;
        }

        string IPWChannel.MainframeName => Recorder?.MainFrame?.Name;

        ILO.Engine.Interfaces.ICtrlChannelGroup IPWChannel.ChannelGroup => Recorder;

        string IPWChannel.RecorderType => Recorder?.RecorderPartNumber;

        /// <summary>
        /// Returns -1 when there is no wrapped channel, otherwise the channel's own index.
        /// </summary>
        int IPWChannel.Index
        {
            get
            {
                if (_channel == null)
                {
                    return -1;
                }
                return _channel.Index;
            }
        }

        string IPWChannel.CompanionChannelName => _channel.CompanionChannelName;

        string IPWChannel.ChannelType => _channel.ChannelType;

        #endregion
        #region - IPWDataProvider -

        DataProviderProperties IPWDataProvider.Properties
        {
            get { return _properties; }
            set { _properties = value; }
        }

        string IPWDataProvider.ID => _identifier?.Identifier;

        /// <summary>
        /// When enabled, a name supplied by ISourceNamesProvider is preferred. Otherwise the signal
        /// data source picked by GetDataSourceName is used. A disabled channel reports "N/A".
        /// </summary>
        string IPWDataProvider.Name
        {
            get
            {
                if (Enabled)
                {
                    var sourceNamesProvider = _channel as ISourceNamesProvider;
                    if (sourceNamesProvider != null)
                    {
                        return sourceNamesProvider.DataSourceName;
                    }
                    return GetDataSourceName(_channel);
                }
                return "N/A";
            }
        }

        string IPWDataProvider.GroupName
        {
            get
            {
                // The setter discards its value, so the group is always "CAN" for an enabled
                // channel and empty otherwise.
                return Enabled ? "CAN" : string.Empty;
            }
            set
            {
            }
        }

        /// <summary>
        /// DataType and SignalType both follow Enabled: Recorded/ReceivedData when on, NotUsed when
        /// off.
        /// </summary>
        PWDataType IPWDataProvider.DataType
        {
            get
            {
                if(Enabled)
                {
                    return PWDataType.Recorded;
                }
                return PWDataType.NotUsed;
            }
        }

        PWSignalType IPWDataProvider.SignalType
        {
            get
            {
                if(Enabled)
                {
                    return PWSignalType.ReceivedData;
                }
                return PWSignalType.NotUsed;
            }
        }
        bool IPWDataProvider.Enabled => Enabled;
        Color IPWDataProvider.Color
        {
            get
            {
                if (_channel == null)
                {
                    return Color.Red;
                }
                else
                {
                    // PrimaryColor is an OLE colour value. It is cast to int and converted with
                    // ColorTranslator.FromOle.
                    return System.Drawing.ColorTranslator.FromOle((int)_channel.PrimaryColor);
                }
            }
        }

        string IPWDataProvider.Units => _channel?.ScalingUnits;

        double IPWDataProvider.DisplayFrom
        {
            get
            {
                if (_channel == null)
                {
                    return 10.0;
                }
                return _channel.RangeFrom;
            }
        }

        double IPWDataProvider.DisplayTo
        {
            get
            {
                if (_channel == null)
                {
                    return -10.0;
                }
                return _channel.RangeTo;
            }
        }

        void IPWDataProvider.GetData(double startTime, double endTime, bool average, out double[] values, out double xStep, out double[] triggerTimes)
        {
            this.GetData(startTime, endTime, average, out values, out xStep, out triggerTimes);
        }

        /// <summary>
        /// Leaves values and triggerTimes null and xStep NaN unless a subscription exists and
        /// returns a valid segment. The average flag is not used.
        /// </summary>
        private void GetData(double startTime, double endTime, bool average, out double[] values, out double xStep, out double[] triggerTimes)
        {
            values = null;
            xStep = double.NaN;
            triggerTimes = null;

            var dataSegment = _subscription?.Data(new Section(startTime, endTime));
            if (dataSegment != null && dataSegment.Valid)
            {
                // Only the samples of index 0 in the segment are copied.
                values = dataSegment.CopySamples(0);
                // The reported step is twice the segment's XStep. For example, an XStep of 0.01 is
                // reported as 0.02, and GetXStep reports the same doubling.
                xStep = dataSegment.XStep * 2;
            }
        }

        /// <summary>
        /// Builds a timestamp per sample by starting at startTime and adding the returned xstep.
        /// For example, 3 values from startTime 5 with xstep 0.02 give times 5, 5.02 and 5.04.
        /// Times stays null when no data came back.
        /// </summary>
        void IPWDataProvider.GetData(double startTime, double endTime, out double[] values, out double[] times, out double[] triggerTimes)
        {
            values = null;
            times = null;
            triggerTimes = new double[0];

            double xstep;
            this.GetData(startTime, endTime, false, out values, out xstep, out triggerTimes);

            if (values != null)
            {
                times = new double[values.Length];
                for (int n = 0; n < times.Length; n++)
                    times[n] = startTime + n * xstep;
            }
        }

        /// <summary>
        /// The first step found is cached and returned for any later range, whatever startTime and
        /// endTime are, until StartProviding opens a new subscription.
        /// </summary>
        double IPWDataProvider.GetXStep(double startTime, double endTime)
        {
            if (_cachedXStep != null)
            {
                return _cachedXStep.Value;
            }

            double result = double.NaN;
            var dataSegment = _subscription?.Segment(new Section(startTime, endTime));
            if (dataSegment != null)
            {
                // The step is twice the segment's SampleInterval, matching the doubling in
                // GetData.
                result = dataSegment.SampleInterval * 2;
                _cachedXStep = result;
            }
            return result;
        }

        PWSlicerRelevanceType IPWDataProvider.SlicerRelevance
        {
            get { return PWSlicerRelevanceType.NotRelevant; }
        }

        string IPWDataProvider.NumberFormatting { get; set; }

        #endregion
        #region - IPWDataNotifier -

        private DataAddedEventHandler _dataAdded;

        protected void NotifyDataAdded(double startTime, double endTime)
        {
            _dataAdded?.Invoke(this, startTime, endTime);
        }

        event DataAddedEventHandler IPWDataNotifier.DataAdded
        {
            add { _dataAdded += value; }
            remove { _dataAdded -= value; }
        }

        /// <summary>
        /// Does nothing if providing is not allowed, the channel is disabled, a subscription
        /// already exists, no signal data source is found, or the factory returns null. Calling it
        /// twice therefore never opens a second subscription.
        /// </summary>
        void IPWDataNotifier.StartProviding()
        {
            if (!((IPWDataNotifier)this).ProvidingAllowed)
                return;

            if (!Enabled)
                return;
            if (_subscription != null)
                return;

            string dataSourceName = GetDataSourceName(_channel);
            if (string.IsNullOrEmpty(dataSourceName))
            {
                return;
            }

            // Set the length of the subscription to 20 s:
            _subscription = _subscriptionFactory?.SubscribeMinMax(dataSourceName, string.Empty, 20, 0.1d, 0.1d, 10);
            if (_subscription == null)
            {
                return;
            }
            // A new subscription may sample differently, so the cached step is dropped before data
            // starts to flow.
            _cachedXStep = null;
            // The handler is attached before Start so that no early DataAdded from the
            // subscription is lost.
            _subscription.DataAdded += OnSubscription_DataAdded;
            _subscription.Start();
        }

        void IPWDataNotifier.StopProviding()
        {
            // A channel that becomes disabled after StartProviding still has its subscription
            // stopped here.
            if (_subscription == null)
                return;

            // Detaching first keeps events from a stopping subscription from reaching listeners.
            // Clearing the field afterwards lets a later StartProviding subscribe again.
            _subscription.DataAdded -= OnSubscription_DataAdded;
            _subscription.Stop();
            _subscription.Dispose();
            _subscription = null;
        }

        bool IPWDataNotifier.ProvidingAllowed
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Forwards only the section's start and end times, with this channel as the sender.
        /// </summary>
        private void OnSubscription_DataAdded(object sender, Section section)
        {
            NotifyDataAdded(section.Start, section.End);
        }

        #endregion
        #region - Retrieving caps values -

        /// <summary>
        /// Returns the first name, searching from the highest array index down to the lowest, whose
        /// pool entry has the signal flag. It returns an empty string for a null channel, when no
        /// pool is available, or when no name matches. For example, with names [raw, scaled] where
        /// scaled is a signal entry, scaled is returned without raw ever being checked.
        /// </summary>
        internal string GetDataSourceName(CtrlChannel channel)
        {
            if (channel == null)
            {
                return string.Empty;
            }

            DataSrcManager.IDataManager dataManager;
            // The pool collection is created on the first call from any instance and then kept in
            // the static field for all instances.
            if (_poolEntries == null)
            {
                dataManager = new DataSrcManager.DataManagerClass();
                if (dataManager != null)
                {
                    _poolEntries = dataManager.PoolEntries;
                }
                else
                {
                    _poolEntries = null;
                }
            }
            if (_poolEntries == null)
            {
                return string.Empty;
            }

            System.Array datasources = channel.DataSourceNames;

            if(datasources != null)
            {
                int low = datasources.GetLowerBound(0);
                int high = datasources.GetUpperBound(0);

                // Number 0 is supposed to be raw sample value, so take the other...:
                for (int i = high; i >= low; --i)
                {
                    object value = datasources.GetValue(i);
                    if (value != null)
                    {
                        string dataSourceName = value.ToString();
                        // Each name is looked up in the shared pool by its string form.
                        DataSrcManager.IPoolEntry entry = _poolEntries[dataSourceName];
                        if ((entry.EntryType & DataSrcManager.PoolEntryType.deptSignal) == DataSrcManager.PoolEntryType.deptSignal)
                            return dataSourceName;
                    }
                }

            }
            return string.Empty;

        }

        /// <summary>
        /// Reads the channel's enabled state only once. Later reads return the cached value, which
        /// only the settings-changed handler updates. With no channel it is always false.
        /// </summary>
        internal bool Enabled
        {
            get
            {
                if (_channel != null)
                {
                    if (_cachedEnable == null)
                    {
                        _cachedEnable = _channel.Enabled;
                    }
                    return _cachedEnable.Value;
                }
                else
                {
                    return false;
                }
            }
        }

        #endregion
    }
}
