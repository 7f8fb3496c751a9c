/*
 * Channel type for the inverse space vector transformation. RTSpaceVectorInfoInv.CreateRTFunction
 * builds it from alpha, beta and zero SyncSamples inputs plus up to two scalars.
 */
using Perception.FormulaDatabase.Functions;
using Perception.FormulaDatabase.Support;
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    /// <SUMMARY>
    /// Function for the inverse space vector transformation
    /// </SUMMARY>
    public class RTSpaceVectorInv : RTFunctionBase
    {
        internal RTSpaceVectorInv(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands, IRTFunctionInfo functionInfo)
            : base(mf, channel, operands, functionInfo)
        {
        }

        protected override CtrlRTFormulaDBOperation Operation
        {
            // It takes the same operand types as RTSpaceVector, and only this enum value differs.
            get { return CtrlRTFormulaDBOperation.SpaceVectorInv; }
        }
    }
}
