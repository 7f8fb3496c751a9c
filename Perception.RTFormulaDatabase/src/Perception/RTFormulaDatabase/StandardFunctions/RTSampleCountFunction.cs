/*
 * Channel type for the SampleCount formula function. RTSampleCountFunctionInfo.CreateRTFunction
 * builds it only after the operand count and type checks pass.
 */
using Perception.FormulaDatabase.Functions;
using Perception.FormulaDatabase.Support;
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    /// <SUMMARY>
    /// Function for SampleCount([value])
    /// </SUMMARY>
    public class RTSampleCountFunction : RTFunctionBase
    {
        /// <summary>
        /// All arguments go unchanged to the base. By this point operands holds one operand that
        /// has already been checked as SyncSamples.
        /// </summary>
        internal RTSampleCountFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands, IRTFunctionInfo functionInfo)
            : base(mf, channel, operands, functionInfo)
        {
        }

        protected override CtrlRTFormulaDBOperation Operation
        {
            get { return CtrlRTFormulaDBOperation.SampleCountFunction; }
        }
    }
}
