/*
 * Adapts one GHS CAN channel object to the PowerWizard channel, data-provider, data-notifier and
 * source-name interfaces, reading most values live from the wrapped channel. Data flows through a
 * min/max subscription that is created lazily by the private Subscription property, keyed by the
 * channel's data source name. That property creates it only after StartProviding has set the
 * providing flag. Once it exists, its DataAdded events are forwarded to this object's own
 * DataAdded handlers, and GetData and GetXStep read samples and spacing from it; StopProviding
 * detaches, stops and disposes it. Setting-change events from the channel reset the cached
 * data-source names and storage flag and raise property-change notifications.
 */
namespace Perception.PowerWizard.GHS.AcquisitionSystem
{
    using System.Collections.Generic;
    using System.Drawing;

    using Perception.Core.Extensions;
    using Perception.Core.Property;
    using Perception.ILO;
    using Perception.ILO.Engine;
    using Perception.ILO.Engine.Interfaces;
    using Perception.PowerWizard.Interfaces;
    using Perception.RTFormulaDatabase.Synchronizer;

    using RecordingInterface;
    using DataAddedEventHandler = Perception.PowerWizard.Interfaces.DataAddedEventHandler;

    internal class GHSNativeCANChannel : PropertyChanged, IPWChannel, IGHSItem, IPWDataProvider, IPWDataNotifier, ISourceNamesProvider
    {
        private IPWHardwareProvider _provider = null;
        private CtrlCANChannel _channel = null;
        private IPWChannelID _identifier = null;
        private IMinMaxSubscription _subscription = null;
        private ISubscriptionFactory _subscriptionFactory = null;
        /// <summary>
        /// Gate for Subscription: while false it returns null, so GetData yields null values and
        /// GetXStep yields NaN, and no subscription is created.
        /// </summary>
        private bool _providing = false;
        /// <summary>
        /// Null until the first Enabled read or a StorageEnabled change event; after that only the
        /// event updates it, so storage changes made without the event are not seen.
        /// </summary>
        private bool? _cachedEnable = null;
        /// <summary>
        /// The first non-NaN result of GetXStep, reused for every later time range; cleared
        /// whenever a new subscription is created.
        /// </summary>
        private double? _cachedXStep = null;
        private DataProviderProperties _properties = null;
        /// <summary>
        /// Built lazily by ContainsDatasource and reset to null on a name change so that the next
        /// lookup rebuilds it.
        /// </summary>
        private List<string> _strDataSources = null;
        private DataAddedEventHandler _dataAdded = null;
        /// <summary>
        /// Guards only the check-and-create of _subscription inside the Subscription getter.
        /// </summary>
        private object _lock = new object();

        internal GHSNativeCANChannel(CtrlCANChannel channel, IPWHardwareProvider provider)
        {
            _provider = provider;

            _subscriptionFactory = new SubscriptionFactory();

            _channel = channel;
            // Paired with Unhook in DisposeInternal, so the channel's event stops calling into
            // this object once it is disposed.
            Hook(_channel);

            _identifier = new GHSIdentification(channel);

            _properties = new DataProviderProperties(_identifier?.Identifier);
        }

        private void Hook(CtrlCANChannel channel)
        {
            channel.CommonSettingsChanged += OnCommonSettingsChanged;
        }

        private void Unhook(CtrlCANChannel channel)
        {
            channel.CommonSettingsChanged -= OnCommonSettingsChanged;
        }

        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                _identifier?.Dispose();

                Unhook(_channel);
            }
            base.DisposeInternal(disposing);
        }

        /// <summary>
        /// The mask flags which settings changed; only the Name and StorageEnabled bits are acted
        /// on and the other arguments are ignored.
        /// </summary>
        private void OnCommonSettingsChanged(object sender, CtrlCANChannel_CommonSetting mask, bool storageEnabled, string name, uint primaryColor, uint secondaryColor, string note1, string note2, string note3, string note4, bool channelEnabled)
        {
            if (mask.HasFlag(CtrlCANChannel_CommonSetting.cde_cm_Name))
            {
                _strDataSources = null;
                NotifyPropertyChanged("Name");
            }
            if (mask.HasFlag(CtrlCANChannel_CommonSetting.cde_cm_StorageEnabled))
            {
                _cachedEnable = storageEnabled;
                // "SignalType" is raised because SignalType, Name, GroupName and DataType all
                // depend on Enabled, which reads this cached flag.
                NotifyPropertyChanged("SignalType");
            }
        }

        internal CtrlRecorder Recorder { get { return _channel?.Recorder; } }

        CtrlMainFrame IGHSItem.Mainframe { get { return Recorder?.MainFrame; } }

        CtrlRecorder IGHSItem.Recorder { get { return Recorder; } }

        bool IGHSItem.ContainsDatasource(string poolEntryPath)
        {
            // Built once and reused until OnCommonSettingsChanged clears it after a rename.
            if (_strDataSources == null)
            {
                // If the channel does not implement IDataSourceProvider the array is null, GetList
                // returns an empty list, and every lookup returns false.
                var datasourceNames = (_channel as RecordingInterface.IDataSourceProvider)?.DataSourceNames;
                _strDataSources = GetList(datasourceNames);
            }
            return _strDataSources.Contains(poolEntryPath);
        }

        /// <summary>
        /// Copies a one-dimensional array of any lower bound into a list; elements that are not
        /// strings become null entries, so an array with bounds 1..3 gives three entries.
        /// </summary>
        private List<string> GetList(System.Array datasourceName)
        {
            List<string> list = new List<string>();
            if (datasourceName == null)
            {
                return list;
            }
            for (int i = datasourceName.GetLowerBound(0); i <= datasourceName.GetUpperBound(0); i++)
            {
                string name = datasourceName.GetValue(i) as string;
                list.Add(name);
            }
            return list;
        }

        #region IPWChannel

        /// <summary>
        /// The physical channel name, while UserName gives the user-assigned name; both fall back
        /// to "N/A" without a channel.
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

        string IPWChannel.Description { get { return "Say what"; } }

        IPWChannelID IPWChannel.Identification { get { return _identifier; } }

        IPWConfigSetup IPWChannel.Setup { get; set; }

        IPWHardwareProvider IPWChannel.Provider { get { return _provider; } }

        string IPWChannel.Sensor { get; }

        string IPWChannel.Units { get { return _channel?.ScalingUnits; } }

        PWFilterTypes IPWChannel.FilterType { get; set; }

        double IPWChannel.FilterFrequency { get; set; }

        IReadOnlyList<PWFilterTypes> IPWChannel.AvailableFilterTypes { get { return null; } }

        IReadOnlyList<double> IPWChannel.AvailableFilterFrequencies { get { return null; } }

        double IPWChannel.HighestSpan { get { return double.NaN; } }

        double IPWChannel.LowestSpan { get { return double.NaN; } }

        bool IPWChannel.InUse { get { return true; } }

        string IPWChannel.MainframeName { get { return Recorder?.MainFrame?.Name; } }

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

        ICtrlChannelGroup IPWChannel.ChannelGroup { get { return Recorder; } }

        string IPWChannel.RecorderType { get { return Recorder?.RecorderPartNumber; } }

        /// <summary>
        /// -1 marks the absence of a wrapped channel.
        /// </summary>
        int IPWChannel.Index { get { return _channel != null ? _channel.Index : -1; } }

        string IPWChannel.CompanionChannelName { get { return null; } }

        string IPWChannel.ChannelType { get { return _channel.ChannelType; } }

        #endregion

        #region IPWDataProvider

        DataProviderProperties IPWDataProvider.Properties { get { return _properties; } set { _properties = value; } }

        string IPWDataProvider.ID { get { return _identifier?.Identifier; } }

        /// <summary>
        /// Name, GroupName, DataType and SignalType each switch between a live value and a
        /// placeholder on Enabled, so a disabled channel appears as "N/A", an empty group, Generic
        /// and Unknown.
        /// </summary>
        string IPWDataProvider.Name
        {
            get
            {
                if (Enabled)
                {
                    return GetDataSourceName();
                }
                return "N/A";
            }
        }

        string IPWDataProvider.GroupName
        {
            get
            {
                if (Enabled)
                {
                    return "CAN";
                }
                return string.Empty;
            }
            // Assignments are ignored; the group is always derived from Enabled.
            set { }
        }

        PWDataType IPWDataProvider.DataType
        {
            get
            {
                if (Enabled)
                {
                    return PWDataType.Continuous;
                }
                return PWDataType.Generic;
            }
        }

        PWSignalType IPWDataProvider.SignalType
        {
            get
            {
                if (Enabled)
                {
                    return PWSignalType.Sensor;
                }
                return PWSignalType.Unknown;
            }
        }

        bool IPWDataProvider.Enabled { get { return Enabled; } }

        Color IPWDataProvider.Color
        {
            get
            {
                if (_channel == null)
                {
                    return Color.Red;
                }
                // PrimaryColor is an OLE colour held as uint; it is cast to int for FromOle.
                return ColorTranslator.FromOle((int)_channel.PrimaryColor);
            }
        }

        string IPWDataProvider.Units { get { return _channel?.ScalingUnits; } }

        double IPWDataProvider.DisplayFrom { get { return _channel != null ? _channel.RangeFrom : 10.0; } }

        double IPWDataProvider.DisplayTo { get { return _channel != null ? _channel.RangeTo : -10.0; } }

        void IPWDataProvider.GetData(double startTime, double endTime, bool average, out double[] values, out double xStep, out double[] triggerTimes)
        {
            GetData(startTime, endTime, average, out values, out xStep, out triggerTimes);
        }

        /// <summary>
        /// Outputs start as null, NaN and null, and are set only when a subscription exists and
        /// returns a valid segment; the average flag is not used and triggerTimes stays null.
        /// </summary>
        private void GetData(double startTime, double endTime, bool average, out double[] values, out double xStep, out double[] triggerTimes)
        {
            values = null;
            xStep = double.NaN;
            triggerTimes = null;
            var dataSegment = Subscription?.Data(new Section(startTime, endTime, null));
            if (dataSegment != null && dataSegment.Valid)
            {
                values = dataSegment.CopySamples(0);
                // The reported spacing is twice the segment's XStep, e.g. an XStep of 0.0005 gives
                // 0.001, matching the doubling in GetXStep.
                xStep = dataSegment.XStep * 2.0;
            }
        }

        /// <summary>
        /// Adds an explicit time for each sample, derived from startTime and the spacing GetData
        /// reports.
        /// </summary>
        void IPWDataProvider.GetData(double startTime, double endTime, out double[] values, out double[] times, out double[] triggerTimes)
        {
            values = null;
            times = null;
            triggerTimes = new double[0];
            double xStep;
            GetData(startTime, endTime, false, out values, out xStep, out triggerTimes);
            if (values != null)
            {
                times = new double[values.Length];
                for (int timeIndex = 0; timeIndex < times.Length; timeIndex++)
                {
                    // With startTime 5.0 and xStep 0.001 the times are 5.000, 5.001, 5.002 and so
                    // on.
                    times[timeIndex] = startTime + (timeIndex * xStep);
                }
            }
        }

        /// <summary>
        /// A cached value is returned whatever range is passed; otherwise the subscription's
        /// segment is queried and its SampleInterval doubled, e.g. 0.0005 gives 0.001. A missing
        /// segment returns NaN without caching, so the next call tries again.
        /// </summary>
        double IPWDataProvider.GetXStep(double startTime, double endTime)
        {
            if (_cachedXStep != null)
            {
                return _cachedXStep.Value;
            }
            double result = double.NaN;
            IDataSegment dataSegment = Subscription?.Segment(new Section(startTime, endTime, null));
            if (dataSegment != null)
            {
                result = dataSegment.SampleInterval * 2.0;
                _cachedXStep = result;
            }
            return result;
        }

        /// <summary>
        /// Relevant only once a subscription has actually been created, that is after
        /// StartProviding and a first data read.
        /// </summary>
        PWSlicerRelevanceType IPWDataProvider.SlicerRelevance { get { return (_subscription != null) ? PWSlicerRelevanceType.Relevant : PWSlicerRelevanceType.Irrelevant; } }

        string IPWDataProvider.NumberFormatting { get; set; }

        #endregion

        #region IPWDataNotifier

        protected void NotifyDataAdded(double startTime, double endTime)
        {
            if (_dataAdded != null)
            {
                _dataAdded(this, startTime, endTime);
            }
        }

        event DataAddedEventHandler IPWDataNotifier.DataAdded { add { _dataAdded += value; } remove { _dataAdded -= value; } }

        /// <summary>
        /// Lazily creates the subscription on first access after StartProviding, so GetData or
        /// GetXStep trigger it, not StartProviding itself. An empty data source name returns null
        /// without creating anything, and the next access tries again.
        /// </summary>
        private IMinMaxSubscription Subscription
        {
            get
            {
                if (!_providing)
                {
                    return null;
                }
                lock (_lock)
                {
                    if (_subscription != null)
                    {
                        return _subscription;
                    }
                    string name = GetDataSourceName();
                    if (string.IsNullOrEmpty(name))
                    {
                        return _subscription;
                    }
                    // The factory is assigned in the constructor, so creation here fails only if
                    // SubscribeMinMax itself returns null.
                    _subscription = _subscriptionFactory?.SubscribeMinMax(name, string.Empty, 20.0, 0.1, 0.1, 10);
                    if (_subscription != null)
                    {
                        // A new subscription may have a different sample interval, so the cached
                        // spacing from any earlier subscription is discarded.
                        _cachedXStep = null;
                        _subscription.DataAdded += OnSubscription_DataAdded;
                        _subscription.Start();
                    }
                    return _subscription;
                }
            }
        }

        /// <summary>
        /// Only sets the providing flag; ProvidingAllowed is always true here, so the Enabled check
        /// alone decides, and on a disabled channel the call does nothing.
        /// </summary>
        void IPWDataNotifier.StartProviding()
        {
            if (!(this as IPWDataNotifier).ProvidingAllowed)
            {
                return;
            }
            if (!Enabled)
            {
                return;
            }
            _providing = true;
        }

        void IPWDataNotifier.StopProviding()
        {
            // Clearing the flag first makes later Subscription reads return null even before
            // teardown finishes.
            _providing = false;
            // A subscription made while the channel was enabled is torn down even if it is
            // disabled now.
            if (_subscription == null)
            {
                return;
            }
            // The handler is removed before Stop and Dispose, so no data notifications are
            // forwarded from a subscription being torn down.
            _subscription.DataAdded -= OnSubscription_DataAdded;
            _subscription.Stop();
            _subscription.Dispose();
            _subscription = null;
        }

        bool IPWDataNotifier.ProvidingAllowed { get { return true; } }

        private void OnSubscription_DataAdded(object sender, Section section)
        {
            NotifyDataAdded(section.Start, section.End);
        }

        /// <summary>
        /// The storage flag is cached on first read, while the recorder's own Enabled is read live
        /// each time; with a recorder both must be true, e.g. storage on and recorder disabled
        /// gives false, and with no channel the result is false.
        /// </summary>
        internal bool Enabled
        {
            get
            {
                bool result;
                if (_channel != null)
                {
                    if (_cachedEnable == null)
                    {
                        _cachedEnable = _channel.StorageEnabled;
                    }
                    if (_channel.Recorder != null)
                    {
                        result = (_cachedEnable.Value && _channel.Recorder.Enabled);
                    }
                    else
                    {
                        result = _cachedEnable.Value;
                    }
                }
                else
                {
                    result = false;
                }
                return result;
            }
        }

        #endregion

        #region ISourceNamesProvider

        string ISourceNamesProvider.RealTimeFormulaSourceName { get { return GetRealTimeFormulaSourceName(); } }

        string ISourceNamesProvider.DataSourceName { get { return GetDataSourceName(); } }

        private string GetRealTimeFormulaSourceName()
        {
            var poolEntryInfo = _channel as ISourceNamesProvider;
            if (poolEntryInfo != null)
            {
                return poolEntryInfo.RealTimeFormulaSourceName;
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns an empty string when the channel does not implement ISourceNamesProvider, which
        /// keeps Subscription from creating a subscription and makes an enabled channel's Name
        /// empty.
        /// </summary>
        private string GetDataSourceName()
        {
            var poolEntryInfo = _channel as ISourceNamesProvider;
            if (poolEntryInfo != null)
            {
                return poolEntryInfo.DataSourceName;
            }
            return string.Empty;
        }

        #endregion
    }
}
