/*
 * Exposes one real-time formula of a mainframe as a PowerWizard data provider and data notifier.
 * The constructor hooks the formula's and the mainframe's change events and builds an identifier
 * from both; those events are turned into property-change notifications under the provider's own
 * property names. No data flows until StartProviding opens a min/max subscription on the formula's
 * data source. The GetData and GetXStep calls then read from that subscription, and the sections
 * it reports are forwarded to DataAdded listeners. StopProviding, which dispose also runs,
 * detaches and releases the subscription.
 */
using Perception.Core.Extensions;
using Perception.Core.Property;
using Perception.ILO.Engine;
using Perception.PowerWizard.Interfaces;
using Perception.RTFormulaDatabase;
using Perception.RTFormulaDatabase.Synchronizer;
using System.ComponentModel;
using System.Drawing;
using RecordingInterface;
using Perception.Common;
using DataAddedEventHandler = Perception.PowerWizard.Interfaces.DataAddedEventHandler;

namespace Perception.PowerWizard.GHS.AcquisitionSystem
{
    internal class GHSRTFormula :
        PropertyChanged,
        IPWDataProvider,
        IPWDataNotifier, ISourceNamesProvider
    {
        private IPWHardwareProvider _provider;

        private RTFormulaDatabase.RTFormula _formula;
        private CtrlMainFrame _mainFrame;

        /// <summary>
        /// Created once in the constructor and used only by StartProviding to open the
        /// subscription.
        /// </summary>
        private ISubscriptionFactory _subscriptionFactory;
        /// <summary>
        /// Null whenever nothing is being provided: StartProviding sets it and StopProviding clears
        /// it. The data getters return empty results while it is null.
        /// </summary>
        private IMinMaxSubscription _subscription;
        private IPWChannelID _identifier;
        /// <summary>
        /// Holds the first successful GetXStep result. It is cleared only when a new subscription
        /// starts, so later calls ignore the time range they pass.
        /// </summary>
        private double? _cachedXStep;
        private DataProviderProperties _properties;
        private DataAddedEventHandler _dataAdded;

        /// <summary>
        /// Hooks both event sources before building the identifier. No subscription is opened here;
        /// callers must start providing through IPWDataNotifier.
        /// </summary>
        internal GHSRTFormula(RTFormulaDatabase.RTFormula formula, CtrlMainFrame mainFrame, IPWHardwareProvider provider)
        {
            _provider = provider;

            _subscriptionFactory = new SubscriptionFactory();

            _formula = formula;
            _mainFrame = mainFrame;

            Hook(_formula);
            Hook(_mainFrame);
            _identifier = new GHSIdentification(_formula, _mainFrame);
            _properties = new DataProviderProperties(_identifier?.Identifier);
        }

        private void Hook(RTFormulaDatabase.RTFormula formula)
        {
            if (formula != null)
            {
                formula.PropertyChanged += formula_PropertyChanged;
            }
        }

        private void Unhook(RTFormulaDatabase.RTFormula formula)
        {
            if (formula != null)
            {
                formula.PropertyChanged -= formula_PropertyChanged;
            }
        }

        private void Hook(CtrlMainFrame mainframe)
        {
            if (mainframe != null)
            {
                mainframe.FormulaRecorderNameChanged += Mainframe_FormulaRecorderNameChanged;
            }
        }

        private void Unhook(CtrlMainFrame mainframe)
        {
            if (mainframe != null)
            {
                mainframe.FormulaRecorderNameChanged -= Mainframe_FormulaRecorderNameChanged;
            }
        }

        /// <summary>
        /// Disposes the identifier and stops the subscription before unhooking. It then nulls the
        /// formula, so Enabled turns false and the getters fall back to their null-formula values.
        /// </summary>
        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                _identifier?.Dispose();
                ((IPWDataNotifier)this).StopProviding();
                Unhook(_formula);
                Unhook(_mainFrame);
                _formula = null;
                _mainFrame = null;
            }
            base.DisposeInternal(disposing);
        }

        /// <summary>
        /// The identifier is built from both the formula and the mainframe, so a recorder name
        /// change replaces it and reports ID as changed.
        /// </summary>
        private void Mainframe_FormulaRecorderNameChanged(object sender, string newName)
        {
            _identifier = new GHSIdentification(_formula, _mainFrame);
            NotifyPropertyChanged("ID");
        }

        /// <summary>
        /// Maps formula property names to the provider properties that depend on them: for example,
        /// PrimaryColor raises Color and LowerValue raises DisplayFrom. Property names not listed
        /// raise nothing.
        /// </summary>
        private void formula_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Name":
                    // A rename changes both the display name and the ID, so the identifier is
                    // rebuilt before either change is announced.
                    _identifier = new GHSIdentification(_formula, _mainFrame);
                    NotifyPropertyChanged("Name");
                    NotifyPropertyChanged("ID");
                    break;
                // StorageEnabled drives Enabled, which SignalType checks, so it is reported as a
                // SignalType change.
                case "StorageEnabled":
                    NotifyPropertyChanged("SignalType");
                    break;
                case "Units":
                    NotifyPropertyChanged("Units");
                    break;
                case "PrimaryColor":
                    NotifyPropertyChanged("Color");
                    break;
                case "LowerValue":
                    NotifyPropertyChanged("DisplayFrom");
                    break;
                case "UpperValue":
                    NotifyPropertyChanged("DisplayTo");
                    break;
                case "ResultType":
                    NotifyPropertyChanged("SignalType");
                    break;
                case "NumberFormatting":
                    NotifyPropertyChanged("NumberFormatting");
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Passes the start and end of each section the subscription reports on to DataAdded
        /// listeners.
        /// </summary>
        private void OnSubscription_DataAdded(object sender, Section section)
        {
            NotifyDataAdded(section.Start, section.End);
        }

        #region ISourceNamesProvider Members

        string ISourceNamesProvider.RealTimeFormulaSourceName
        {
            get { return GetRealTimeFormulaSourceName(_formula); }
        }

        string ISourceNamesProvider.DataSourceName
        {
            get { return GetDataSourceName(_formula); }
        }
        #endregion

        #region IPWDataProvider Members

        string IPWDataProvider.ID
        {
            get
            {
                return _identifier?.Identifier;
            }
        }

        /// <summary>
        /// Returns N/A when the formula is gone or its storage is disabled; otherwise returns the
        /// resolved data source name.
        /// </summary>
        string IPWDataProvider.Name
        {
            get
            {
                if (Enabled == false)
                    return "N/A";

                return GetDataSourceName(_formula);
            }
        }

        string IPWDataProvider.GroupName
        {
            get
            {
                return "User Formulas";
            }
            set
            {
                // Not Allowed
            }
        }

        PWDataType IPWDataProvider.DataType
        {
            get
            {
                if (Enabled == false)
                    return PWDataType.None;

                return RTFDBDataProviderItem.ConvertToPowerWizardType(_formula.ResultType);
            }
        }

        /// <summary>
        /// Any enabled formula reports GHS, whatever its result type.
        /// </summary>
        PWSignalType IPWDataProvider.SignalType
        {
            get
            {
                if (Enabled == false)
                    return PWSignalType.None;

                return PWSignalType.GHS;
            }
        }

        bool IPWDataProvider.Enabled
        {
            get
            {
                return Enabled;
            }
        }

        Color IPWDataProvider.Color
        {
            get
            {
                if (_formula == null)
                    return System.Drawing.Color.Red;
                return _formula.PrimaryColor;
            }
        }

        string IPWDataProvider.Units
        {
            get
            {
                return _formula?.Units;
            }
        }

        double IPWDataProvider.DisplayFrom
        {
            get
            {
                if (_formula == null)
                    return 10;
                return _formula.LowerValue;
            }
        }

        double IPWDataProvider.DisplayTo
        {
            get
            {
                if (_formula == null)
                    return -10;
                return _formula.UpperValue;
            }
        }

        void IPWDataProvider.GetData(double startTime, double endTime,
            bool average, out double[] values, out double xStep,
            out double[] triggerTimes)
        {
            GetData(startTime, endTime, average, out values, out xStep, out triggerTimes);
        }

        /// <summary>
        /// The outputs stay null, NaN and null when there is no subscription or the returned
        /// segment is not valid. xStep is twice the segment step, so a step of 0.001 gives 0.002.
        /// </summary>
        private void GetData(double startTime, double endTime, bool average,
            out double[] values, out double xStep, out double[] triggerTimes)
        {
            values = null;
            xStep = double.NaN;
            triggerTimes = null;
            var dataSegment = _subscription?.Data(new Section(startTime, endTime));
            if (dataSegment?.Valid == true)
            {
                values = dataSegment.CopySamples();
                xStep = dataSegment.XStep * 2;
                triggerTimes = dataSegment.CopyTriggerTimes();
            }
        }

        /// <summary>
        /// Time-stamped variant. The empty trigger array goes into the requested section, and it is
        /// returned unchanged when the subscription yields no segment.
        /// </summary>
        void IPWDataProvider.GetData(double startTime, double endTime,
            out double[] values, out double[] times, out double[] triggerTimes)
        {
            values = null;
            times = null;
            triggerTimes = new double[] { };

            var asyncDataSegment = _subscription?.DataWithTimes(new Section(startTime, endTime, triggerTimes));
            if (asyncDataSegment != null)
            {
                values = asyncDataSegment.CopySamples();
                times = asyncDataSegment.CopyTimes();
                triggerTimes = asyncDataSegment.CopyTriggerTimes();
            }
        }

        /// <summary>
        /// Once a step has been computed, it is returned whatever range is asked for. Otherwise the
        /// segment's sample interval is doubled (0.0005 becomes 0.001) and cached. With no
        /// subscription or no segment the result is NaN and nothing is cached, so a later call
        /// tries again.
        /// </summary>
        double IPWDataProvider.GetXStep(double startTime, double endTime)
        {
            if (_cachedXStep != null)
                return _cachedXStep.Value;

            var xStep = double.NaN;
            var segment = _subscription?.Segment(new Section(startTime, endTime));
            if (segment != null)
            {
                xStep = segment.SampleInterval * 2;
                _cachedXStep = xStep;
            }
            return xStep;
        }

        PWSlicerRelevanceType IPWDataProvider.SlicerRelevance
        {
            get
            {
                return PWSlicerRelevanceType.Neutral;
            }
        }

        string IPWDataProvider.NumberFormatting 
        { 
            get
            {
                // Reads the field once into a local so the null check and the read see the same
                // formula.
                var formula = _formula;
                if (formula == null)
                    return string.Empty;
                return formula.NumberFormatting;
            }
            set
            {
                // Writes are dropped once the formula is gone.
                if(_formula != null)
                    _formula.NumberFormatting = value;
            } 
        }

        DataProviderProperties IPWDataProvider.Properties
        {
            get
            {
                return _properties;
            }
            set
            {
                _properties = value;
            }
        }

        #endregion IPWDataProvider Members

        #region IPWDataNotifier Members

        protected void NotifyDataAdded(double startTime, double endTime)
        {
            _dataAdded?.Invoke(this, startTime, endTime);
        }

        /// <summary>
        /// Explicit event backed by a private delegate so that NotifyDataAdded can raise it.
        /// </summary>
        event DataAddedEventHandler IPWDataNotifier.DataAdded
        {
            add
            {
                _dataAdded += value;
            }
            remove
            {
                _dataAdded -= value;
            }
        }

        /// <summary>
        /// Each guard returns quietly: providing must be allowed, the formula must be enabled, no
        /// subscription may already be open, the data source name must be non-empty, and the
        /// factory must return a subscription. A second call therefore keeps the first
        /// subscription.
        /// </summary>
        void IPWDataNotifier.StartProviding()
        {
            if (!((IPWDataNotifier)this).ProvidingAllowed)
                return;

            if (Enabled == false)
                return;

            if (_subscription != null)
                return;

            var dataSourceName = GetDataSourceName(_formula);
            if (string.IsNullOrEmpty(dataSourceName))
                return;

            _subscription = _subscriptionFactory?.SubscribeMinMax(
                    dataSourceName, string.Empty, 20, 0.1, 0.1, 1000);
            if (_subscription == null)
                return;

            // A new subscription may have a different sample interval, so the cached step is
            // dropped. The handler is attached before Start so that sections reported once it runs
            // are forwarded.
            _cachedXStep = null;
            _subscription.DataAdded += OnSubscription_DataAdded;
            _subscription.Start();
        }

        void IPWDataNotifier.StopProviding()
        {
            // An existing subscription is stopped even once the formula is disabled.
            if (_subscription == null)
                return;

            // Detaches before stopping and disposing, then clears the field so that StartProviding
            // can open a new subscription.
            _subscription.DataAdded -= OnSubscription_DataAdded;
            _subscription.Stop();
            _subscription.Dispose();
            _subscription = null;
        }

        /// <summary>
        /// False when the formula is gone or produces Text results; every other result type is
        /// allowed.
        /// </summary>
        bool IPWDataNotifier.ProvidingAllowed
        {
            get
            {
                var formula = _formula;
                if (formula == null)
                    return false;

                if (formula.ResultType == CtrlRTFormulaDBResultType.Text)
                    return false;

                return true;
            }
        }

        #endregion IPWDataNotifier Members

        #region Helper Methods

        /// <summary>
        /// Prefers the name the formula exposes through ISourceNamesProvider and falls back to its
        /// Name. A null formula gives an empty string, which makes StartProviding return early.
        /// </summary>
        private string GetDataSourceName(RTFormulaDatabase.RTFormula formula)
        {
            if (formula == null)
                return string.Empty;

            var sourceNames = formula as ISourceNamesProvider;
            if (sourceNames != null)
                return sourceNames.DataSourceName;

            return formula.Name;
        }

        /// <summary>
        /// Same lookup as GetDataSourceName, but for the real-time formula source name.
        /// </summary>
        private string GetRealTimeFormulaSourceName(RTFormulaDatabase.RTFormula formula)
        {
            if (formula == null)
                return string.Empty;

            var sourceNames = formula as ISourceNamesProvider;
            if (sourceNames != null)
                return sourceNames.RealTimeFormulaSourceName;

            return formula.Name;
        }

        /// <summary>
        /// True only when a formula is present and its storage is enabled. Name, DataType,
        /// SignalType and StartProviding all depend on it.
        /// </summary>
        private bool Enabled
        {
            get { return _formula != null && _formula.StorageEnabled; }
        }

        #endregion Helper Methods
    }
}
