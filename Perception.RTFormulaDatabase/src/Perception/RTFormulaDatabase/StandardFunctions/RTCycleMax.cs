/*
 * Adds the CycleMax function on top of RTCycleParamBaseInfo, which supplies the two-operand
 * validation (sync sample input and cycle source) and the async-sample result type. This info
 * class only names the function, formats its text resources and constructs RTCycleMax, which
 * forwards its operands to RTFunctionBase and selects FDB_OT_CYCLE_MAX.
 */
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.RTFormulaDatabase.Properties;
using Perception.RTFormulaDatabase.Functions; // For IRTFunctionInfo

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    public sealed class RTCycleMaxInfo : RTCycleParamBaseInfo
    {
        /// <summary>
        /// The base class calls this only after every operand has passed its type check, so the
        /// operands arrive already validated.
        /// </summary>
        internal override RTFDBChannelBase CreateRTFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands)
        {
            return new RTCycleMax(mf, channel, operands, this);
        }

        public static string Name
        {
            get { return "CycleMax"; }
        }

        internal override string FunctionName
        {
            get { return RTCycleMaxInfo.Name; }
        }

        public override string Description
        {
            get { return string.Format(Resources.IDSDescriptionCycleMax, ParameterNames[0], ParameterNames[1]); }
        }

        public override string Example
        {
            get { return string.Format(Resources.IDSExampleCycleMax, Name, ParameterNames[1]?.ToLower()); }
        }
    }

    public class RTCycleMax : RTFunctionBase
    {
        internal RTCycleMax(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands, IRTFunctionInfo functionInfo) : base(mf, channel, operands, functionInfo)
        {
        }

        protected override CtrlRTFormulaDBOperation Operation
        {
            get { return CtrlRTFormulaDBOperation.FDB_OT_CYCLE_MAX; }
        }
    }
}
