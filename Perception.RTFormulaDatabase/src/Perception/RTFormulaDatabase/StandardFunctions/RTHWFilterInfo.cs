/*
 * RTHWFilterInfo declares three parameters through parallel arrays, checks operands against them
 * and builds an RTHWFilter. That node only names the hardware filter operation, and RTFunctionBase
 * deploys it with the input node and the two scalars as inputs in argument order.
 */
using Perception.FormulaDatabase.Support;
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.RTFormulaDatabase.Properties;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    /// <summary>
    /// Function info for HWFilter ("@HWFilter ( input ; filter type ; cut-off frequency )"): the input filtered
    /// by the mainframe's hardware filter, as the cycle detectors filter their source.
    /// </summary>
    public sealed class RTHWFilterInfo : IRTFunctionInfo
    {
        public static string Name { get { return "HWFilter"; } }

        /// <summary>
        /// The explicit implementation lets the static Name serve both static callers and the
        /// interface.
        /// </summary>
        string IRTFunctionInfo.Name { get { return Name; } }

        public string Description { get { return Resources.IDSDescriptionHWFilter; } }

        public RTFunctionInputParameterType[] ParameterTypes
        {
            // Slot 0 is the sampled input, slots 1 and 2 are the filter type and cut-off frequency
            // scalars, in the same order as descriptions and names.
            get { return new[] { RTFunctionInputParameterType.SyncSamples, RTFunctionInputParameterType.Scalar, RTFunctionInputParameterType.Scalar }; }
        }

        public RTFunctionOutputParameterType ResultValueType { get { return RTFunctionOutputParameterType.SyncSamples; } }

        public string[] ParameterDescriptions
        {
            get { return new[] { Resources.IDSParamFilterInput, Resources.IDSParamFilterType, Resources.IDSParamFilterFrequency }; }
        }

        public string[] ParameterNames
        {
            get { return new[] { Resources.IDSParamNameInput1, Resources.IDSParamNameFilterType, Resources.IDSParamNameFilterFrequency }; }
        }

        /// <summary>
        /// Equal to the parameter count, so all three arguments are required.
        /// </summary>
        public int MinimumParameterCount { get { return 3; } }

        public RTFDBChannelBase CreateRTFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, int lineNr, string name, RTParseStackItem[] operands, out ErrorInfo errorInfo)
        {
            // A non-null error means the operands did not fit; no node is created then.
            errorInfo = InputParameterHelper.CheckFixedArguments(this, Name, operands);
            return errorInfo == null ? new RTHWFilter(mf, channel, operands, this) : null;
        }

        public string Category { get { return Resources.IDSCategoryFilters; } }

        /// <summary>
        /// The example text is filled with the function's name.
        /// </summary>
        public string Example { get { return string.Format(Resources.IDSExampleHWFilter, Name); } }
    }

    public class RTHWFilter : RTFunctionBase
    {
        internal RTHWFilter(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands, IRTFunctionInfo functionInfo)
            : base(mf, channel, operands, functionInfo)
        {
        }

        protected override CtrlRTFormulaDBOperation Operation
        {
            // The operation handed to the mainframe when the node is deployed.
            get { return CtrlRTFormulaDBOperation.CTRL_RT_FORMULADB_OP_HW_FILTER; }
        }
    }
}
