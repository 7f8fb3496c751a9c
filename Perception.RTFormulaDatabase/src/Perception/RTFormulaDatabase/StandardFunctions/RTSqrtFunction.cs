/*
 * Channel type for the Sqrt formula function. RTSqrtFunctionInfo.CreateRTFunction creates it once
 * its one operand passes the count and type checks.
 */
using Perception.FormulaDatabase.Functions;
using Perception.FormulaDatabase.Support;
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    /// <SUMMARY>
    /// Function for Sqrt([value])
    /// </SUMMARY>
    public class RTSqrtFunction : RTFunctionBase
    {
        /// <summary>
        /// The operand may be scalar, sync, async or CAN, which are the flags the info class
        /// allows.
        /// </summary>
        internal RTSqrtFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands, IRTFunctionInfo functionInfo)
            : base(mf, channel, operands, functionInfo)
        {
        }

        protected override CtrlRTFormulaDBOperation Operation
        {
            get { return CtrlRTFormulaDBOperation.SqrtFunction; }
        }
    }
}
