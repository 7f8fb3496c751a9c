/*
 * Real-time channel for CycleFrequency, created by RTCycleFrequencyInfo once its single Cycles
 * operand passes the checks; the construction arguments go straight to RTFunctionBase.
 */
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.Properties;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.RTFormulaDatabase.Functions;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    public class RTCycleFrequency : RTFunctionBase
    {
        internal RTCycleFrequency(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands, IRTFunctionInfo functionInfo)
            : base(mf, channel, operands, functionInfo)
        {
        }

        #region Implementation of RTFDBChannelBase

        /// <summary>
        /// The value is fixed for the class, so the operands never change the reported operation.
        /// </summary>
        protected override CtrlRTFormulaDBOperation Operation
        {
            get { return CtrlRTFormulaDBOperation.CTRL_RT_FORMULADB_OP_CYCLE_CALC_FREQUENCY; }
        }

        #endregion // Implementation of RTFDBChannelBase
    }
}
