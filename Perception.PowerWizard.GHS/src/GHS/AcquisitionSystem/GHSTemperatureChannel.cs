/*
 * Wraps one recorder channel as a temperature data source: it reports channel metadata through the
 * channel interfaces and, while the channel is enabled and in one of two signal conditioner modes,
 * streams its samples through a min/max subscription. StartProviding creates and starts that
 * subscription, the GetData overloads and GetXStep read from it, and StopProviding detaches and
 * disposes it. Reads made before StartProviding or after StopProviding therefore return null or
 * NaN. Settings-change events from the channel clear the cached data source list and raise
 * property notifications. Subscription data events are re-raised as DataAdded with the same time
 * range.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Perception.Core;
using Perception.Core.Extensions;
using Perception.ILO;
using Perception.ILO.Engine;
using Perception.ILO.Engine.Interfaces;
using Perception.ILO.Interops.Engine;
using Perception.PowerWizard.Interfaces;
using Perception.RTFormulaDatabase;
using Perception.RTFormulaDatabase.Synchronizer;
using RecordingInterface;
using DataAddedEventHandler = Perception.PowerWizard.Interfaces.DataAddedEventHandler;

namespace Perception.PowerWizard.GHS.AcquisitionSystem
{
    /// <summary>
    /// Most IPWDataProvider members depend on TemperatureMode, which is evaluated again on every
    /// read rather than stored, so they follow the channel's current mode.
    /// </summary>
    internal class GHSTemperatureChannel :
      Perception.Core.Property.PropertyChanged,
      IPWChannel,
      IGHSItem,
      IPWDataProvider,
      IPWDataNotifier,
      ISourceNamesProvider
    {
        #region Private Fields

        private IPWHardwareProvider _provider = null;
        private CtrlChannel _channel = null;
        private IPWChannelID _identifier = null;
        private ISubscriptionFactory _subscriptionFactory = null;
        private IMinMaxSubscription _subscription = null;
        /// <summary>
        /// Holds the first step GetXStep manages to compute; StartProviding is the only place that
        /// resets it to null.
        /// </summary>
        private double? _cachedXStep = null;
        /// <summary>
        /// Keyed by the identifier string created in the constructor; the IPWDataProvider setter
        /// can replace it.
        /// </summary>
        private DataProviderProperties _properties = null;

        #endregion

        #region Construction & Deconstruction

        internal GHSTemperatureChannel(CtrlChannel channel, IPWHardwareProvider provider)
        {
            _provider = provider;
            _subscriptionFactory = new SubscriptionFactory();
            this._channel = channel;
            // Pairs with Unhook in DisposeInternal; while subscribed, the channel's event keeps
            // this object reachable.
            this.Hook(this._channel);
            this._identifier = new GHSIdentification(channel);
            this._properties = new DataProviderProperties(this._identifier.Identifier);
        }
        private void Hook(CtrlChannel channel)
        {
            channel.SignalConditionerCommonSettingsChanged +=
              new CtrlChannel.SignalConditionerCommonSettingsChangedDelegate(OnCommonSettingsChanged);
        }
        private void Unhook(CtrlChannel channel)
        {
            // A new delegate with the same target and method compares equal, so this removes the
            // handler added in Hook.
            channel.SignalConditionerCommonSettingsChanged -=
              new CtrlChannel.SignalConditionerCommonSettingsChangedDelegate(OnCommonSettingsChanged);
        }

        /// <summary>
        /// Disposes the identifier and detaches from the channel's settings event only on an
        /// explicit dispose, then lets the base class finish.
        /// </summary>
        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                this._identifier?.Dispose();
                Unhook(this._channel);
            }
            base.DisposeInternal(disposing);
        }
        #endregion
        #region Event Handling

        /// <summary>
        /// The mask is a set of bit flags, and only the name, excitation mode and conditioner mode
        /// bits are acted on. The other arguments are ignored. If both mode bits are set,
        /// SignalType is raised twice.
        /// </summary>
        private void OnCommonSettingsChanged(object sender, CtrlChannelSettingItem mask, CtrlChannelSignalConditionerMode mode,
  bool storageEnabled, string name, uint primaryColor, uint secondaryColor, string userNote1, string userNote2, string userNote3, string userNote4, bool samplingEnabled)
        {
            if ((mask & CtrlChannelSettingItem.chselName) != 0)
            {
                // Clearing the cache makes the next ContainsDatasource call rebuild the list from
                // the channel's current names.
                _strDataSources = null;
                base.NotifyPropertyChanged(nameof(IPWChannel.Name));
            }
            if ((mask & CtrlChannelSettingItem.chselExcitationMode) != 0)
            {
                base.NotifyPropertyChanged(nameof(IPWFormulaInput.SignalType));
            }

            if ((mask & CtrlChannelSettingItem.chselSignalConditionerMode) != 0)
            {
                base.NotifyPropertyChanged(nameof(IPWFormulaInput.SignalType));
            }
        }
        #endregion
        #region Public Functionality

        internal CtrlRecorder Recorder
        {
            get => this._channel?.Recorder;
        }
        /// <summary>
        /// Applies the same test as TemperatureMode: the channel must be enabled and in SGBridge120
        /// or Temperature_RT40Cb mode.
        /// </summary>
        internal bool Capable
        {
            get
            {
                if (this._channel != null)
                {
                    if (!this._channel.Enabled)
                        return false;
                    if (this._channel.SignalConditionerMode == CtrlChannelSignalConditionerMode.chsigSGBridge120 ||
                      this._channel.SignalConditionerMode == CtrlChannelSignalConditionerMode.chsigTemperature_RT40Cb)
                        return true;
                }
                return false;
            }
        }

        CtrlMainFrame IGHSItem.Mainframe => Recorder?.MainFrame;
        CtrlRecorder IGHSItem.Recorder => Recorder;


        /// <summary>
        /// Builds the name list on first use and then reuses it until a name change clears it. If
        /// the channel is not an IDataSourceProvider or has no names, an empty list is cached and
        /// every lookup returns false. The match is an exact, case-sensitive List.Contains.
        /// </summary>
        bool IGHSItem.ContainsDatasource(string poolEntryPath)
        {
            if (_strDataSources == null)
            {
                IDataSourceProvider prov = _channel as IDataSourceProvider;
                Array arra = prov?.DataSourceNames;
                _strDataSources = GetList(arra);
            }
            return _strDataSources.Contains(poolEntryPath);
        }

        private List<string> GetList(Array datasourceName)
        {
            List<string> strDataSources = new List<string>();
            if (datasourceName == null) return strDataSources;
            // Walks from the lower to the upper bound, so arrays that do not start at zero work
            // too; bounds 1..3 give three entries. Elements that are not strings are added as
            // null.
            for (int i = datasourceName.GetLowerBound(0); i <= datasourceName.GetUpperBound(0); i++)
            {
                string value = datasourceName.GetValue(i) as string;
                strDataSources.Add(value);
            }

            return strDataSources;
        }
        #endregion

        #region IPWChannel implementation

        /// <summary>
        /// Name uses the physical name and UserName the user-set name; both fall back to "N/A" when
        /// there is no channel.
        /// </summary>
        string IPWChannel.Name => (this._channel == null) ? "N/A" : this._channel.PhysicalName;
        string IPWChannel.UserName => (this._channel == null) ? "N/A" : this._channel.Name;
        string IPWChannel.Description => "Say what";
        IPWChannelID IPWChannel.Identification => _identifier;

        IPWConfigSetup IPWChannel.Setup { get; set; } = null;
        IPWHardwareProvider IPWChannel.Provider => this._provider;
        string IPWChannel.Sensor => null;
        string IPWChannel.Units => this._channel?.ScalingUnits;

        PWFilterTypes IPWChannel.FilterType { get; set; }
        double IPWChannel.FilterFrequency { get; set; }
        IReadOnlyList<PWFilterTypes> IPWChannel.AvailableFilterTypes => null;
        IReadOnlyList<double> IPWChannel.AvailableFilterFrequencies => null;

        double IPWChannel.HighestSpan => double.NaN;
        double IPWChannel.LowestSpan => double.NaN;

        bool IPWChannel.InUse => true;
     
        string IPWChannel.MainframeName => this.Recorder?.MainFrame?.Name;

        void IPWChannel.SetDefaultSettings() => _channel?.SetDefaultSettings();

        bool IPWChannel.SupportsCapability(PWCapsInt capability, int requiredValue) => false;
        bool IPWChannel.SupportsCapability(PWCapsDouble capability, double requiredValue) => false;
        bool IPWChannel.SupportsCapability(PWCapsBool capability, bool requiredValue) => false;


        bool IPWChannel.CanCombineWith(IPWChannel other) => false;
        bool IPWChannel.IsLogicalCombinationWith(IPWChannel other) => false;
        IReadOnlyList<Tuple<string, string>> IPWChannel.GetAvailableSensors(PWChannelType channelType, PWSensorRequirementType sensorRequirement) => null;


        #endregion


        /// <summary>
        /// The recorder serves as the channel group.
        /// </summary>
        ICtrlChannelGroup IPWChannel.ChannelGroup => Recorder;

        string IPWChannel.RecorderType => Recorder?.RecorderPartNumber;

        /// <summary>
        /// Returns -1 when no channel is attached.
        /// </summary>
        int IPWChannel.Index => (this._channel == null) ? -1 : this._channel.Index;

        string IPWChannel.CompanionChannelName => _channel.CompanionChannelName;

        string IPWChannel.ChannelType => _channel.ChannelType;

        #region IPWDataProvider implementation

        DataProviderProperties IPWDataProvider.Properties { get => _properties; set => _properties = value; }
        string IPWDataProvider.ID => _identifier?.Identifier;

        /// <summary>
        /// Outside TemperatureMode the provider reports Name "N/A", an empty group, no data type,
        /// the painting-only signal type and Enabled false.
        /// </summary>
        string IPWDataProvider.Name => TemperatureMode ? GetDataSourceName() : "N/A";
        string IPWDataProvider.GroupName { get => TemperatureMode ? "Temperature" : string.Empty; set { } }
        PWDataType IPWDataProvider.DataType => TemperatureMode ? PWDataType.pwdataDouble : PWDataType.pwdataNotAvailable;
        PWSignalType IPWDataProvider.SignalType => TemperatureMode ? PWSignalType.pwsigTemperature : PWSignalType.pwsigPaintingOnly;
        bool IPWDataProvider.Enabled => TemperatureMode;
        /// <summary>
        /// FromOle reads PrimaryColor as an OLE color value; red is used when there is no channel.
        /// </summary>
        Color IPWDataProvider.Color => this._channel == null ? Color.Red : System.Drawing.ColorTranslator.FromOle((int)this._channel.PrimaryColor);
        string IPWDataProvider.Units => _channel?.ScalingUnits;

        /// <summary>
        /// Without a channel, the display range falls back to 10.0 for DisplayFrom and -10.0 for
        /// DisplayTo.
        /// </summary>
        double IPWDataProvider.DisplayFrom => _channel?.RangeFrom ?? 10.0;
        double IPWDataProvider.DisplayTo => _channel?.RangeTo ?? -10.0;


        void IPWDataProvider.GetData(double startTime, double endTime, 
            bool average, out double[] values, 
            out double xStep, out double[] triggerTimes)
        {
            this.GetData(startTime, endTime, average, out values, out xStep, out triggerTimes);
        }

        /// <summary>
        /// All outputs start as null or NaN and stay that way when there is no subscription or the
        /// segment is missing or invalid. The returned step is twice the segment's XStep, so an
        /// XStep of 0.05 gives 0.1. This is the same factor that GetXStep applies to
        /// SampleInterval.
        /// </summary>
        private void GetData(double startTime, double endTime, 
            bool average, out double[] values, 
            out double xStep, out double[] triggerTimes)
        {
            values = null;
            xStep = double.NaN;
            triggerTimes = null;
            var segment = this._subscription?.Data(
                 new Perception.RTFormulaDatabase.Synchronizer.Section(startTime, endTime, null));
            if (segment != null && segment.Valid)
            {
                values = segment.CopySamples();
                xStep = segment.XStep*2;
                triggerTimes = segment.CopyTriggerTimes();
            }
        }

        void IPWDataProvider.GetData(double startTime, double endTime, out double[] values, 
            out double[] times, out double[] triggerTimes)
        {
            values = null;
            times = null;
            // Starts as an empty array, which is also passed into the Section.
            triggerTimes = Array.Empty<double>();
            var segment = this._subscription?.DataWithTimes(
                 new Perception.RTFormulaDatabase.Synchronizer.Section(startTime, endTime, triggerTimes));
            if (segment != null)
            {
                values = segment.CopySamples();
                times = segment.CopyTimes();
                triggerTimes = segment.CopyTriggerTimes();
            }
            else
            {
                // This fallback runs when DataWithTimes returns null. Times are rebuilt at even
                // spacing: values are non-null only for a valid segment, so xStep was set. For
                // example, startTime 2.0, xStep 0.1 and three values give 2.0, 2.1 and 2.2.
                this.GetData(startTime, endTime, false, out values, out var xStep, out triggerTimes);
                if(values != null)
                {
                    times = new double[values.Length];
                    for (int i = 0; i < times.Length; i++)
                        times[i] = startTime + (i * xStep);
                }
            }
        }

        /// <summary>
        /// Once a value is cached, later calls return it whatever start and end times they pass.
        /// When no segment is available, NaN is returned and nothing is cached, so the next call
        /// tries again.
        /// </summary>
        double IPWDataProvider.GetXStep(double startTime, double endTime)
        {
          if (this._cachedXStep.HasValue) return this._cachedXStep.Value;
          var xStep = double.NaN;
          var segment = this._subscription?.Segment(new Perception.RTFormulaDatabase.Synchronizer.Section(startTime, endTime, null));
          if (segment != null)
          {
            xStep = segment.SampleInterval * 2;
            _cachedXStep = xStep;
          }
          return xStep;
        }

        PWSlicerRelevanceType IPWDataProvider.SlicerRelevance => PWSlicerRelevanceType.pwrNotSupported;
        string IPWDataProvider.NumberFormatting { get; set; }


        #endregion
        #region IDataNotifier Members

        /// <summary>
        /// Backing delegate for the explicit DataAdded event; NotifyDataAdded does nothing while it
        /// has no handlers.
        /// </summary>
        private DataAddedEventHandler _dataAdded = null;

        protected void NotifyDataAdded(double startTime, double endTime) =>
          _dataAdded?.Invoke(this,startTime,endTime);

        event DataAddedEventHandler IPWDataNotifier.DataAdded
        {
            add { _dataAdded += value; }
            remove { _dataAdded -= value; }
        }

        /// <summary>
        /// The guards run in this order: providing allowed (always true here), TemperatureMode, no
        /// existing subscription (so repeated calls never create a second one), and a non-empty
        /// source name. The four constants are passed positionally to SubscribeMinMax together with
        /// an empty second argument. If the factory returns null, no state changes and a later call
        /// can try again.
        /// </summary>
        void IPWDataNotifier.StartProviding()
        {
          if (!((IPWDataNotifier)this).ProvidingAllowed) return;
          if (!TemperatureMode) return;
          if (_subscription != null) return;
          var channelName = this.GetDataSourceName();
          if (string.IsNullOrEmpty(channelName)) return;
          const int maxDuration = 20;
          const double minLength = 0.1;
          const double maxRate = 0.1;
          const int fadingDelay = 10;
          this._subscription = this._subscriptionFactory?.SubscribeMinMax(
                  channelName, String.Empty, maxDuration, minLength, maxRate, fadingDelay);
          if(this._subscription == null) return;
          // Clears any step cached from an earlier subscription so GetXStep reads from the new
          // one.
          _cachedXStep = null;
          // The handler is attached before Start, so events raised once the subscription is
          // running reach NotifyDataAdded.
          this._subscription.DataAdded += OnSubscription_DataAdded;
          this._subscription.Start();
        }

        /// <summary>
        /// The subscription is stopped even if the channel has left temperature mode since
        /// StartProviding ran.
        /// </summary>
        void IPWDataNotifier.StopProviding()
        {
            if (this._subscription == null) return;
            // Detached before Stop and Dispose, so events raised while stopping are not forwarded.
            this._subscription.DataAdded -= OnSubscription_DataAdded;
            this._subscription.Stop();
            this._subscription?.Dispose();
            // Setting the field to null lets a later StartProviding pass its existing-subscription
            // guard.
            this._subscription = null;
        }

        bool IPWDataNotifier.ProvidingAllowed { get => true; }
        #endregion
        #region SubscriptionFactory and Subscription Event Handlers

        /// <summary>
        /// Forwards the section's start and end unchanged to DataAdded listeners.
        /// </summary>
        private void OnSubscription_DataAdded(object sender, Perception.RTFormulaDatabase.Synchronizer.Section section)
        {
          NotifyDataAdded(section.Start, section.End);
        }
        #endregion

        /// <summary>
        /// Requires a channel that is enabled and in SGBridge120 or Temperature_RT40Cb conditioner
        /// mode.
        /// </summary>
        internal bool TemperatureMode => this._channel != null &&
          this._channel.Enabled &&
(this._channel.SignalConditionerMode == CtrlChannelSignalConditionerMode.chsigSGBridge120
  || this._channel.SignalConditionerMode == CtrlChannelSignalConditionerMode.chsigTemperature_RT40Cb);


        /// <summary>
        /// Cache for ContainsDatasource; null means the list must be rebuilt.
        /// </summary>
        private List<string> _strDataSources = null;
    
       #region ISourceNamesProvider

        string ISourceNamesProvider.RealTimeFormulaSourceName => this.GetRealTimeFormulaSourceName();
        string ISourceNamesProvider.DataSourceName => this.GetDataSourceName();

        #endregion


        private string GetRealTimeFormulaSourceName() => (this._channel as ISourceNamesProvider)?.RealTimeFormulaSourceName ?? string.Empty;
        /// <summary>
        /// Returns an empty string when the channel is not an ISourceNamesProvider or reports null;
        /// StartProviding treats an empty name as having no source.
        /// </summary>
        private string GetDataSourceName() => (this._channel as ISourceNamesProvider)?.DataSourceName ?? string.Empty;

    }
}
