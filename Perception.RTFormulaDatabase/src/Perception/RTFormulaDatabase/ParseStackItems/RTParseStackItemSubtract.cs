/*
 * Parse-stack node for subtracting two operands; RTParseStackItemBasicOperation holds all its
 * state, and this subclass only names the operation.
 */
using Perception.Core.FormulaParser;
using Perception.Interfaces.RTFormulas;
using Perception.ILO.Engine;
using System.Windows.Forms;

using Perception.Interfaces;
using Perception.ILO;



namespace Perception.RTFormulaDatabase.ParseStackItems
{
    internal class RTParseStackItemSubtract : RTParseStackItemBasicOperation
    {
        /// <summary>
        /// Passes the left and right operands to the base in the order received, without swapping,
        /// together with the wrapper, sources and channel, and stores nothing itself.
        /// </summary>
        public RTParseStackItemSubtract(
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
        /// Returns CtrlRTFormulaDBOperation.Subtract, the one member that sets this node apart from
        /// its add, multiply and divide siblings.
        /// </summary>
        protected override CtrlRTFormulaDBOperation BinaryOper
        {
            get { return CtrlRTFormulaDBOperation.Subtract; }
        }
    }
}
