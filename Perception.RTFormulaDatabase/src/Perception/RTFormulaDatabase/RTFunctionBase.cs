/*
 * Subclasses supply only Operation. The constructor keeps the operands, CanDeployToMainframe
 * checks them recursively, and AddNodesToMainframe deploys each operand first so its NodeId exists
 * before the function node lists it as an input.
 */
using System.Collections.Generic;
using System.Linq;
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;

namespace Perception.RTFormulaDatabase
{
    /// <summary>
    /// A function node of a formula: it holds the checked operands and deploys as one function node of
    /// its Operation whose inputs are the operands' nodes (an empty optional argument gives input -1).
    /// </summary>
    public abstract class RTFunctionBase : RTFDBChannelBase
    {
        private readonly RTParseStackItem[] m_Operands;

        internal RTFunctionBase(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands, IRTFunctionInfo functionInfo)
            : base(mf, null, channel, functionInfo)
        {
            // A null array becomes empty, giving a function node with no inputs.
            m_Operands = operands ?? new RTParseStackItem[0];
        }

        protected abstract CtrlRTFormulaDBOperation Operation { get; }

        public override bool CanDeployToMainframe()
        {
            return m_Operands.All(operand => operand == null || operand.CanDeployToMainframe());
        }

        public override CtrlRTFormulaDBResult AddNodesToMainframe(bool topOfStack)
        {
            List<int> inputs = new List<int>();
            foreach (RTParseStackItem operand in m_Operands)
            {
                if (operand == null)
                {
                    // -1 keeps the slot, so later arguments stay at their positions.
                    inputs.Add(-1);
                    continue;
                }
                // false marks an operand node as not being the top of the stack.
                operand.AddNodesToMainframe(false);
                inputs.Add(operand.NodeId);
            }
            return MainFrame.RTFDBAddFunctionNode(FormulaID, NodeId, Operation, inputs);
        }

        protected override List<RTParseStackItem> GetFunctionOperands()
        {
            // Omits empty slots, so positions here can differ from GetArgument's indices.
            return m_Operands.Where(operand => operand != null).ToList();
        }

        internal override RTParseStackItem GetArgument(int nIndex)
        {
            // An out-of-range index gives null, the same as an empty optional argument.
            return nIndex >= 0 && nIndex < m_Operands.Length ? m_Operands[nIndex] : null;
        }
    }
}
