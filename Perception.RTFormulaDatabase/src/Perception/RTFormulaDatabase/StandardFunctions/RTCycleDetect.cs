/*
 * Real-time formula channel for cycle detection: the constructor hands every argument unchanged to
 * RTFunctionBase, and the only behaviour added here is the fixed operation code below.
 */
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.RTFormulaDatabase.Properties;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    public class RTCycleDetect : RTFunctionBase
    {
        internal RTCycleDetect(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands, Perception.RTFormulaDatabase.Functions.IRTFunctionInfo functionInfo)
            : base(mf, channel, operands, functionInfo)
        {
        }

        #region Implementation of RTFDBChannelBase

        /// <summary>
        /// The value is constant for the class, so every RTCycleDetect instance reports the
        /// cycle-detect operation whatever its operands are.
        /// </summary>
        protected override CtrlRTFormulaDBOperation Operation
        {
            get
            {
                return CtrlRTFormulaDBOperation.CTRL_RT_FORMULADB_OP_CYCLE_DETECT;
            }
        }

        #endregion // Implementation of RTFDBChannelBase
    }
}
