/*
 * Channel type for the space vector transformation. RTSpaceVectorInfo.CreateRTFunction builds it
 * from three SyncSamples inputs and up to two scalars.
 */
using Perception.FormulaDatabase.Functions;
using Perception.FormulaDatabase.Support;
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    /// <SUMMARY>
    /// Function for the space vector transformation
    /// </SUMMARY>
    public class RTSpaceVector : RTFunctionBase
    {
        /// <summary>
        /// Operands has four or five entries. A null fifth entry passes the checks and arrives here
        /// unchanged.
        /// </summary>
        internal RTSpaceVector(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands, IRTFunctionInfo functionInfo)
            : base(mf, channel, operands, functionInfo)
        {
        }

        protected override CtrlRTFormulaDBOperation Operation
        {
            get { return CtrlRTFormulaDBOperation.SpaceVector; }
        }
    }
}
