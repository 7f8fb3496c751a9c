/*
 * The info class plugs into RTCycleParamBaseInfo, which supplies parameter names and calls the
 * internal CreateRTFunction. The node class only selects the mainframe operation for a cycle
 * timer/counter average, and RTFunctionBase deploys it with its operands as inputs.
 */
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.RTFormulaDatabase.Properties;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    /// <summary>
    /// CycleTCAverage: the mean of a timer/counter input (such as a torque frequency) over each cycle of the cycle
    /// source; the texts are those of CycleMean.
    /// </summary>
    public sealed class RTCycleTCAverageInfo : RTCycleParamBaseInfo
    {
        /// <summary>
        /// Builds the node directly; any argument checking belongs to the caller.
        /// </summary>
        internal override RTFDBChannelBase CreateRTFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands)
        {
            return new RTCycleTCAverage(mf, channel, operands, this);
        }

        public static string Name
        {
            get { return "CycleTCAverage"; }
        }

        internal override string FunctionName
        {
            get { return Name; }
        }

        public override string Description
        {
            // Reuses CycleMean's description, filled with the first two parameter names.
            get { return string.Format(Resources.IDSDescriptionCycleMean, ParameterNames[0], ParameterNames[1]); }
        }

        public override string Example
        {
            // ?. gives null for a missing name, which string.Format writes as empty text.
            get { return string.Format(Resources.IDSExampleCycleMean, Name, ParameterNames[1]?.ToLower()); }
        }
    }

    public class RTCycleTCAverage : RTFunctionBase
    {
        internal RTCycleTCAverage(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands, IRTFunctionInfo functionInfo)
            : base(mf, channel, operands, functionInfo)
        {
        }

        protected override CtrlRTFormulaDBOperation Operation
        {
            // The only difference from other cycle functions: the operation the mainframe runs.
            get { return CtrlRTFormulaDBOperation.CTRL_RT_FORMULADB_OP_CYCLE_CALC_TC_AVERAGE; }
        }
    }
}
