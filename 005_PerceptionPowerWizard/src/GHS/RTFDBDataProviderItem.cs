using System.Drawing;
using DataSrcManager;
using Perception.Core.Property;
using Perception.ILO.Engine;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.GHS
{
    /// <summary>
    /// A real-time formula operation: the line a GHS mainframe's real-time formula database computes.
    /// Expression is its formula text; as an input of another formula it is named "Formula." and its name,
    /// or, unnamed, its bracketed expression.
    /// </summary>
    internal abstract class RTFDBDataProviderItem : PropertyChanged, IPWFormulaOperation, IPWFormulaInput
    {
        private string _name;

        internal abstract string Expression { get; }

        protected RTFDBDataProviderItem(GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
        {
            Parent = parent;
            Inputs = inputs;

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
            get { return string.IsNullOrEmpty(UserDefinedName) ? _name : UserDefinedName; }
            set { _name = value; }
        }

        internal string UserDefinedName { get; set; }

        internal string Units { get; set; }

        internal string GroupName { get; set; }

        internal PWSignalType SignalType { get; set; }

        internal string FormulaName
        {
            get { return MakeValidName(Name); }
        }

        /// <summary>
        /// The Power Wizard data type of a real-time formula result: sample results are plotted over time,
        /// table results are not; an undefined result type has no data type.
        /// </summary>
        internal static PWDataType ConvertToPowerWizardType(CtrlRTFormulaDBResultType resultType)
        {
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
            if (input == null)
            {
                return null;
            }

            if (input is IPWFormulaOperation op)
            {
                if (!string.IsNullOrEmpty(op.Name))
                {
                    return "Formula." + MakeValidName(op.Name);
                }

                return "( " + input.RealTimeExpression + " )";
            }

            return input.RealTimeExpression;
        }

        private static DataManager _dataManager;

        protected static string MakeValidName(string name)
        {
            if (_dataManager == null)
            {
                _dataManager = new DataManagerClass();
            }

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
    }
}
