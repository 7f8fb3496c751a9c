/*
 * Parse-stack node for multiplying two operands; RTParseStackItemBasicOperation holds all its
 * state, and this subclass only names the operation.
 */
using Perception.Core.FormulaParser;
using Perception.Interfaces.RTFormulas;
using Perception.ILO.Engine;
using System.Windows.Forms;

using Perception.Interfaces;


namespace Perception.RTFormulaDatabase.ParseStackItems
{
    internal class RTParseStackItemMultiply : RTParseStackItemBasicOperation
    {
        /// <summary>
        /// Forwards the wrapper, sources, channel and both operands to the base unchanged, in the
        /// order received, keeping no fields of its own.
        /// </summary>
        public RTParseStackItemMultiply(
            Perception.ILO.Engine.IRTFormulaDBWrapper mf,
            Perception.Interfaces.RTFormulas.IRTFSourcesManaged sources,
            RTFormulaChannel channel,
            IParseStackItem LeftOperand,
            IParseStackItem RightOperand
            )
            : base(mf, sources, channel, LeftOperand, RightOperand)
        {
        }

        /// <summary>
        /// Returns CtrlRTFormulaDBOperation.Multiply, the one member that sets this node apart from
        /// its siblings.
        /// </summary>
        protected override CtrlRTFormulaDBOperation BinaryOper
        {
            get { return CtrlRTFormulaDBOperation.Multiply; }
        }
    }
}
