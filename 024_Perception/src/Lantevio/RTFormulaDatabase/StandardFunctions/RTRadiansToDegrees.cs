using System.Windows.Forms;
using Lantevio.FormulaDatabase.Functions;
using Lantevio.FormulaDatabase.Support;
using Lantevio.ILO.Engine;
using Lantevio.ILO.Model;
using Lantevio.RTFormulaDatabase.Functions;
using Lantevio.RTFormulaDatabase.ParseStackItems;

namespace Lantevio.RTFormulaDatabase.StandardFunctions
{
    /// <summary>
    /// Channel class for the radians-to-degrees function. Argument checking happens in its function
    /// info, so this type only names the operation that the base class runs.
    /// </summary>
    internal class RTRadiansToDegrees : RTFunctionBase
    {
        internal RTRadiansToDegrees(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands, IRTFunctionInfo functionInfo)
            : base(mf, channel, operands, functionInfo)
        {
        }

        protected override CtrlRTFormulaDBOperation Operation
        {
            // This value picks the computation the engine performs. Sharing it with another
            // function class would make both compute the same result.
            get { return CtrlRTFormulaDBOperation.RadiansToDegrees; }
        }
    }
}
