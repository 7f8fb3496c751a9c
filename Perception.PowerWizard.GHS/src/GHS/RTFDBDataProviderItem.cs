/*
 * Forms the common base of real-time formula lines: subclasses supply only the formula text, and
 * this class adds naming, the formula-operation and formula-input views, and data delivery.
 * Subclasses name their inputs with GetInputName. A name is made valid by one data manager that
 * all items share. Data can be read only after StartProviding has opened a min/max subscription
 * under FormulaName. GetData and GetXStep then read that subscription, and its DataAdded events
 * reach this item's listeners. StopProviding releases the subscription so that a later
 * StartProviding can open a new one.
 */
using System.Drawing;
using DataSrcManager;
using Perception.Core.Property;
using Perception.ILO.Engine;
using Perception.PowerWizard.Interfaces;
using Perception.RTFormulaDatabase.Synchronizer;
using DataAddedEventHandler = Perception.PowerWizard.Interfaces.DataAddedEventHandler;

namespace Perception.PowerWizard.GHS
{
    /// <summary>
    /// A real-time formula operation: the line a GHS mainframe's real-time formula database computes.
    /// Expression is its formula text; as an input of another formula it is named by its name (as the real-time
    /// formula database names its lines), or, unnamed, by its bracketed expression.
    /// Once deployed, the line's results are its data, as GHSRTFormula gives a deployed line's: a min/max
    /// subscription to the data source named as the line.
    /// </summary>
    internal abstract class RTFDBDataProviderItem : PropertyChanged, IPWFormulaOperation, IPWFormulaInput, IPWDataProvider
    {
        /// <summary>
        /// The generated name. Name returns it only while UserDefinedName is null or empty, and
        /// OriginalName always returns it.
        /// </summary>
        private string _name;
        /// <summary>
        /// Non-null only between StartProviding and StopProviding. While it is null, both GetData
        /// overloads give no values and GetXStep gives NaN.
        /// </summary>
        private IMinMaxSubscription _subscription;
        /// <summary>
        /// Created on first read of Properties with the Name of that moment, so a later rename
        /// leaves its ID unchanged unless the object is replaced.
        /// </summary>
        private DataProviderProperties _properties;
        /// <summary>
        /// Listeners of DataAdded. Each subscription event is passed on to them with the section's
        /// start and end.
        /// </summary>
        private DataAddedEventHandler _dataAdded;

        /// <summary>
        /// Also returned as the real-time expression of this item, which GetInputName of another
        /// item uses when this one has no name.
        /// </summary>
        internal abstract string Expression { get; }

        protected RTFDBDataProviderItem(GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
        {
            Parent = parent;
            Inputs = inputs;

            // The defaults are set through the interface view because Color, ScalingFactor and
            // StorageEnabled exist only as explicit implementations. With StorageEnabled false,
            // IPWDataProvider.Enabled also starts false.
            IPWFormulaOperation op = this;
            op.Color = Color.Black;
            op.ScalingFactor = 1.0d;
            op.StorageEnabled = false;
        }

        public override string ToString()
        {
            return "RTFDBItem " + Name + ": " + Expression;
        }

        internal IPWFormulaInput[] Inputs { get; private set; }

        internal GHSRTFDBFormulaFactory Parent { get; private set; }

        internal string Name
        {
            // A user-defined name that is not null or empty wins. The setter writes only the
            // generated name, so setting Name shows no effect while a user-defined name is
            // present.
            get { return string.IsNullOrEmpty(UserDefinedName) ? _name : UserDefinedName; }
            set { _name = value; }
        }

        internal string UserDefinedName { get; set; }

        internal string Units { get; set; }

        internal string GroupName { get; set; }

        internal PWSignalType SignalType { get; set; }

        internal string FormulaName
        {
            // StartProviding subscribes to the data source of this name, so it is the validated
            // form of whichever name Name currently returns.
            get { return MakeValidName(Name); }
        }

        /// <summary>
        /// The Power Wizard data type of a real-time formula result: sample results are plotted over time,
        /// table results are not; an undefined result type has no data type.
        /// </summary>
        internal static PWDataType ConvertToPowerWizardType(CtrlRTFormulaDBResultType resultType)
        {
            // Example: Table and FixedElementTable both map to Scalar. Any other defined result
            // type falls to PlotTime.
            switch (resultType)
            {
                case CtrlRTFormulaDBResultType.eCtrlRTFormulaDBResultType_Undefined:
                    return PWDataType.Unknown;
                case CtrlRTFormulaDBResultType.Table:
                case CtrlRTFormulaDBResultType.FixedElementTable:
                    return PWDataType.Scalar;
                default:
                    return PWDataType.PlotTime;
            }
        }

        internal string GetInputName(IPWFormulaInput input)
        {
            // Null gives null, which RTFDBFunction's StringBuilder appends as nothing, leaving an
            // empty parameter slot.
            if (input == null)
            {
                return null;
            }

            if (input is IPWFormulaOperation op)
            {
                if (!string.IsNullOrEmpty(op.Name))
                {
                    return MakeValidName(op.Name);
                }

                // An unnamed operation is bracketed so its expression stays one operand within the
                // caller's formula; "a + b" becomes "( a + b )".
                return "( " + input.RealTimeExpression + " )";
            }

            // An input that is not an operation is used by its real-time expression unchanged.
            return input.RealTimeExpression;
        }

        /// <summary>
        /// Static, so it is created on first use by any item and then shared by all items of every
        /// subclass.
        /// </summary>
        private static DataManager _dataManager;

        protected static string MakeValidName(string name)
        {
            if (_dataManager == null)
            {
                _dataManager = new DataManagerClass();
            }

            // The data manager rewrites the name in place through ref, and the rewritten text is
            // what is returned.
            _dataManager.MakeValidName(ref name, DataManagerValidateName.cDataManagerValidateNameAny);
            return name;
        }

        string IPWFormulaInput.RealTimeExpression
        {
            get { return Expression; }
        }

        string IPWFormulaInput.PostProcessingExpression
        {
            get { return string.Empty; }
        }

        PWSignalType IPWFormulaInput.SignalType
        {
            get { return SignalType; }
            set { SignalType = value; }
        }

        string IPWFormulaOperation.Name
        {
            get { return Name; }
            set { Name = value; }
        }

        string IPWFormulaOperation.OriginalName
        {
            // Unlike Name, this ignores any user-defined name.
            get { return _name; }
        }

        string IPWFormulaOperation.UserDefinedName
        {
            get { return UserDefinedName; }
            set { UserDefinedName = value; }
        }

        string IPWFormulaOperation.Units
        {
            get { return Units; }
            set { Units = value; }
        }

        Color IPWFormulaOperation.Color { get; set; }

        double IPWFormulaOperation.ScalingFactor { get; set; }

        bool IPWFormulaOperation.StorageEnabled { get; set; }

        string IPWFormulaOperation.GroupName
        {
            get { return GroupName; }
            set { GroupName = value; }
        }

        IPWFormulaInput[] IPWFormulaOperation.Inputs
        {
            get { return Inputs; }
        }

        #region IPWDataProvider Members

        string IPWDataProvider.Name
        {
            get { return Name; }
        }

        string IPWDataProvider.ID
        {
            // The same as Name, so the ID changes whenever a user-defined name is set or cleared.
            get { return Name; }
        }

        string IPWDataProvider.GroupName
        {
            get { return GroupName; }
            set { GroupName = value; }
        }

        bool IPWDataProvider.Enabled
        {
            // Mirrors StorageEnabled, which the constructor sets to false.
            get { return ((IPWFormulaOperation)this).StorageEnabled; }
        }

        PWDataType IPWDataProvider.DataType
        {
            // This item always reports PlotTime.
            get { return PWDataType.PlotTime; }
        }

        PWSignalType IPWDataProvider.SignalType
        {
            get { return SignalType; }
        }

        Color IPWDataProvider.Color
        {
            get { return ((IPWFormulaOperation)this).Color; }
        }

        string IPWDataProvider.Units
        {
            get { return Units; }
        }

        string IPWDataProvider.NumberFormatting { get; set; }

        // The display range a new real-time formula line has.
        double IPWDataProvider.DisplayFrom
        {
            get { return -10; }
        }

        double IPWDataProvider.DisplayTo
        {
            get { return 10; }
        }

        PWSlicerRelevanceType IPWDataProvider.SlicerRelevance
        {
            get { return PWSlicerRelevanceType.Neutral; }
        }

        DataProviderProperties IPWDataProvider.Properties
        {
            // Created on first read and kept until the setter replaces it.
            get { return _properties ?? (_properties = new DataProviderProperties(Name)); }
            set { _properties = value; }
        }

        void IPWDataProvider.GetData(double startTime, double endTime, bool average, out double[] values, out double xStep, out double[] triggerTimes)
        {
            // The outputs start as null and NaN, which is what the caller gets when there is no
            // subscription or the segment is not valid.
            values = null;
            xStep = double.NaN;
            triggerTimes = null;
            var dataSegment = _subscription?.Data(new Section(startTime, endTime));
            if (dataSegment?.Valid == true)
            {
                values = dataSegment.CopySamples();
                // The reported step is twice the segment's XStep; an XStep of 0.001 gives 0.002.
                // GetXStep doubles the sample interval in the same way.
                xStep = dataSegment.XStep * 2;
                triggerTimes = dataSegment.CopyTriggerTimes();
            }
        }

        void IPWDataProvider.GetData(double startTime, double endTime, out double[] values, out double[] times, out double[] triggerTimes)
        {
            values = null;
            times = null;
            // This starts as an empty array rather than null, and the same array goes into the
            // section; without a segment, the caller gets it back empty.
            triggerTimes = new double[] { };
            var asyncDataSegment = _subscription?.DataWithTimes(new Section(startTime, endTime, triggerTimes));
            // Unlike the other overload, there is no validity check here: any returned segment is
            // copied.
            if (asyncDataSegment != null)
            {
                values = asyncDataSegment.CopySamples();
                times = asyncDataSegment.CopyTimes();
                triggerTimes = asyncDataSegment.CopyTriggerTimes();
            }
        }

        double IPWDataProvider.GetXStep(double startTime, double endTime)
        {
            var segment = _subscription?.Segment(new Section(startTime, endTime));
            // NaN when there is no subscription or no segment for the range.
            return (segment != null) ? segment.SampleInterval * 2 : double.NaN;
        }

        event DataAddedEventHandler IPWDataNotifier.DataAdded
        {
            add { _dataAdded += value; }
            remove { _dataAdded -= value; }
        }

        bool IPWDataNotifier.ProvidingAllowed
        {
            // Providing is allowed only with a non-empty name, since the subscription is made by
            // name.
            get { return !string.IsNullOrEmpty(Name); }
        }

        void IPWDataNotifier.StartProviding()
        {
            // Returning early when already subscribed keeps repeated calls from opening a second
            // subscription.
            if (_subscription != null || !((IPWDataNotifier)this).ProvidingAllowed)
                return;

            // A null result leaves the item without a subscription, and a later StartProviding
            // tries again.
            _subscription = new SubscriptionFactory().SubscribeMinMax(FormulaName, string.Empty, 20, 0.1, 0.1, 1000);
            if (_subscription == null)
                return;

            // The handler is attached before Start is called, so events raised once the
            // subscription runs reach it.
            _subscription.DataAdded += OnSubscription_DataAdded;
            _subscription.Start();
        }

        void IPWDataNotifier.StopProviding()
        {
            if (_subscription == null)
                return;

            // The handler is detached first, then the subscription is stopped and disposed, and
            // the field is cleared so that StartProviding can subscribe anew.
            _subscription.DataAdded -= OnSubscription_DataAdded;
            _subscription.Stop();
            _subscription.Dispose();
            _subscription = null;
        }

        private void OnSubscription_DataAdded(object sender, Section section)
        {
            // The event is raised with this item as sender, not the subscription.
            _dataAdded?.Invoke(this, section.Start, section.End);
        }

        #endregion IPWDataProvider Members
    }
}
