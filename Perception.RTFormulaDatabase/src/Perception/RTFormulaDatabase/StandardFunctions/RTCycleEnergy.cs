/*
 * Real-time formula channel for cycle energy. RTCycleEnergyInfo.CreateRTFunction builds it and
 * passes itself as the function info, and the base class receives all constructor arguments
 * unchanged.
 */
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.RTFormulaDatabase.Properties;
using Perception.RTFormulaDatabase.Functions;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    public class RTCycleEnergy : RTFunctionBase
    {
        internal RTCycleEnergy(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands, IRTFunctionInfo functionInfo)
            : base(mf, channel, operands, functionInfo)
        {
        }

        #region Implementation of RTFDBChannelBase

        /// <summary>
        /// The operation code is fixed for the class, and the operands never change which operation
        /// is reported.
        /// </summary>
        protected override CtrlRTFormulaDBOperation Operation
        {
            get
            {
                return CtrlRTFormulaDBOperation.CTRL_RT_FORMULADB_OP_CYCLE_CALC_ENERGY;
            }
        }

        #endregion // Implementation of RTFDBChannelBase
    }
}
