/*
 * Real-time channel for CycleEvent, built by RTCycleEventInfo.CreateRTFunction once its operand
 * checks pass; it forwards everything to RTFunctionBase and adds only the operation code.
 */
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.Properties;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.RTFormulaDatabase.Functions;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    public class RTCycleEvent : RTFunctionBase
    {
        internal RTCycleEvent(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands, IRTFunctionInfo functionInfo)
            : base(mf, channel, operands, functionInfo)
        {
        }

        #region Implementation of RTFDBChannelBase

        /// <summary>
        /// Every instance returns the same value, independent of its operands.
        /// </summary>
        protected override CtrlRTFormulaDBOperation Operation
        {
            get { return CtrlRTFormulaDBOperation.CTRL_RT_FORMULADB_OP_CYCLE_CALC_EVENTOUT; }
        }

        #endregion // Implementation of RTFDBChannelBase
    }
}
