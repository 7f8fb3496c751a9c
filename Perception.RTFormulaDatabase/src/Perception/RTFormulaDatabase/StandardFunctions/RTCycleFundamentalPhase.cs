/*
 * Real-time channel for CycleFundamentalPhase, built by RTCycleFundamentalPhaseInfo after all four
 * operands pass their checks; the base class receives the constructor arguments unchanged.
 */
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.Properties;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.RTFormulaDatabase.Functions;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    public class RTCycleFundamentalPhase : RTFunctionBase
    {
        internal RTCycleFundamentalPhase(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands, IRTFunctionInfo functionInfo)
            : base(mf, channel, operands, functionInfo)
        {
        }

        #region Implementation of RTFDBChannelBase

        /// <summary>
        /// Every instance returns the same operation code, whatever its operands are.
        /// </summary>
        protected override CtrlRTFormulaDBOperation Operation
        {
            get { return CtrlRTFormulaDBOperation.CTRL_RT_FORMULADB_OP_CYCLE_CALC_FUNDAMENTAL_PHASE; }
        }

        #endregion // Implementation of RTFDBChannelBase
    }
}
