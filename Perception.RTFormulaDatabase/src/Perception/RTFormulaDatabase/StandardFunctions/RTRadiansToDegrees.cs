/*
 * Real-time formula function that passes its construction arguments unchanged to RTFunctionBase
 * and adds only the operation code it stands for, RadiansToDegrees.
 */
using System.Windows.Forms;
using Perception.FormulaDatabase.Functions;
using Perception.FormulaDatabase.Support;
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    internal class RTRadiansToDegrees : RTFunctionBase
    {
        internal RTRadiansToDegrees(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands, IRTFunctionInfo functionInfo)
            : base(mf, channel, operands, functionInfo)
        {
        }

        /// <summary>
        /// The base class declares this property; this override supplies the RadiansToDegrees
        /// operation code.
        /// </summary>
        protected override CtrlRTFormulaDBOperation Operation
        {
            get { return CtrlRTFormulaDBOperation.RadiansToDegrees; }
        }
    }
}
