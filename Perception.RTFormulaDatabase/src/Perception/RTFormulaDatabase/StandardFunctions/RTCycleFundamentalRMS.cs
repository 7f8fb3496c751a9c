/*
 * Real-time channel for CycleFundamentalRMS, built by RTCycleFundamentalRMSInfo after its three
 * operands pass their checks; all constructor arguments go unchanged to RTFunctionBase.
 */
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.Properties;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.RTFormulaDatabase.Functions;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    public class RTCycleFundamentalRMS : RTFunctionBase
    {
        internal RTCycleFundamentalRMS(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands, IRTFunctionInfo functionInfo)
            : base(mf, channel, operands, functionInfo)
        {
        }

        #region Implementation of RTFDBChannelBase

        /// <summary>
        /// The operation code is fixed for the class and does not depend on the operands.
        /// </summary>
        protected override CtrlRTFormulaDBOperation Operation
        {
            get { return CtrlRTFormulaDBOperation.CTRL_RT_FORMULADB_OP_CYCLE_CALC_FUNDAMENTAL_RMS; }
        }

        #endregion // Implementation of RTFDBChannelBase
    }
}
