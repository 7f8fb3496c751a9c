using Lantevio.FormulaDatabase.Functions;
using Lantevio.FormulaDatabase.Support;
using Lantevio.ILO.Engine;
using Lantevio.ILO.Model;
using Lantevio.RTFormulaDatabase.Functions;
using Lantevio.RTFormulaDatabase.ParseStackItems;

namespace Lantevio.RTFormulaDatabase.StandardFunctions
{
    /// <SUMMARY>
    /// Function for the space vector transformation
    /// </SUMMARY>
    public class RTSpaceVector : RTFunctionBase
    {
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
