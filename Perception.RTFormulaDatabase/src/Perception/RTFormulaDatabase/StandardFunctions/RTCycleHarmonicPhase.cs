/*
 * Real-time channel for CycleHarmonicPhase, built by RTCycleHarmonicPhaseInfo after its four
 * operands pass their checks; it forwards construction to RTFunctionBase unchanged.
 */
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.Properties;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.RTFormulaDatabase.Functions;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    public class RTCycleHarmonicPhase : RTFunctionBase
    {
        internal RTCycleHarmonicPhase(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands, IRTFunctionInfo functionInfo)
            : base(mf, channel, operands, functionInfo)
        {
        }

        #region Implementation of RTFDBChannelBase

        /// <summary>
        /// Every instance reports the same operation code, regardless of its operands.
        /// </summary>
        protected override CtrlRTFormulaDBOperation Operation
        {
            get { return CtrlRTFormulaDBOperation.CTRL_RT_FORMULADB_OP_CYCLE_CALC_HARMONIC_PHASE; }
        }

        #endregion // Implementation of RTFDBChannelBase
    }
}
