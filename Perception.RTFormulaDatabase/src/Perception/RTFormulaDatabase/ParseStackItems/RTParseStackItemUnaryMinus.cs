/*
 * Negation of a single operand. It mirrors the operand's errors, relays the operand's source
 * changes, and deploys as a mainframe function node with the negation operation over the operand's
 * node. Deployability, parameter checks and containment all defer to the operand.
 */
namespace Perception.RTFormulaDatabase.ParseStackItems
{
    #region References

    using System.Collections.Generic;
    using global::Perception.Core.FormulaParser;
    using global::Perception.Win32;
    using global::Perception.FormulaDatabase.Support;
    using global::Perception.ILO.Engine;
    using global::Perception.Interfaces.RTFormulas;

    #endregion // References

    internal class RTParseStackItemUnaryMinus : RTParseStackItem
    {
        public RTParseStackItemUnaryMinus(IRTFormulaDBWrapper mf, IRTFSourcesManaged sources, RTFormulaChannel channel, IParseStackItem operand)  : base(mf, sources, channel, null)
        {
            m_Sources = sources;
            // The operand must be an RTParseStackItem. A failed cast leaves the field null, and
            // the subscriptions below then throw.
            m_Operand = operand as RTParseStackItem;
            m_Operand.SourceChanged += new SourceChangedDelegate(OperandSourceChanged);
            m_Operand.ErrorInfos.ErrorInfosChanged += new ErrorInfos.ErrorInfosChangedEvent(OperandErrorStatusChanged);
            // This first sync copies any errors the operand already has onto this item.
            OperandErrorStatusChanged();
        }

        public override void Dispose()
        {
            // The handlers are detached before the operand is disposed, and base.Dispose runs
            // last.
            m_Operand.SourceChanged -= new SourceChangedDelegate(OperandSourceChanged);
            m_Operand.ErrorInfos.ErrorInfosChanged -= new ErrorInfos.ErrorInfosChangedEvent(OperandErrorStatusChanged);
            m_Operand.Dispose();
            base.Dispose();
        }

        private void OperandErrorStatusChanged()
        {
            // The errors are cleared and then replaced with the operand's errors in one SetErrors
            // call.
            ErrorInfos.ClearErrors();
            ErrorInfos.SetErrors(m_Operand.ErrorInfos);
        }

        private void OperandSourceChanged()
        {
            FireSourceChanged();
        }

        public override bool CanDeployToMainframe()
        {
            return m_Operand.CanDeployToMainframe();
        }

        public override CtrlRTFormulaDBResult AddNodesToMainframe(bool topOfStack)
        {
            // The operand is deployed first with topOfStack set to false so that its node exists
            // before this node refers to it; its result is ignored.
            m_Operand.AddNodesToMainframe(false);
            int formulaId = FormulaID;
            int nodeId = NodeId;
            int operandNodeId = m_Operand.NodeId;
            // The negation node has exactly one input, the operand's node id.
            return MainFrame.RTFDBAddFunctionNode(formulaId, nodeId, CtrlRTFormulaDBOperation.CRF_OPERATION_NEGATION, new List<int> { operandNodeId });
        }

        public override ErrorInfos CheckFunctionParameterDeployment()
        {
            return m_Operand.CheckFunctionParameterDeployment();
        }

        public override bool ContainsNode(int nodeId)
        {
            // Only the operand and its subtree are compared; this item's own NodeId is not tested
            // here.
            return m_Operand.NodeId == nodeId || m_Operand.ContainsNode(nodeId);
        }

        internal override RTParseStackItem ParseItemFromNode(int nodeId)
        {
            // This item's own id is checked before the operand, which is the reverse of the order
            // the binary operators use.
            RTParseStackItem retVal = base.ParseItemFromNode(nodeId);
            if (null == retVal)
                retVal = m_Operand.ParseItemFromNode(nodeId);

            return retVal;
        }

        internal override RTParseStackItem GetArgument(int nIndex)
        {
            // Only index 0 exists, and it maps to the operand; any other index returns null.
            if (0 == nIndex)
                return m_Operand;
            return null;
        }

        #region Members

        protected RTParseStackItem m_Operand;
        IRTFSourcesManaged m_Sources;

        #endregion // Members
    }

}  // namespace Perception.RTFormulaDatabase.ParseStackItems
