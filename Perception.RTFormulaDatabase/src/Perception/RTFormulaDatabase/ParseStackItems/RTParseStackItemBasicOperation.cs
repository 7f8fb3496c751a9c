/*
 * Abstract base for binary operators. It holds a left and a right operand, mirrors their combined
 * errors into its own ErrorInfos, and forwards their source changes. It deploys as a single
 * mainframe function node whose operation code comes from the subclass's BinaryOper. Deployment
 * works bottom up: both operands add their nodes first, and then this node refers to their node
 * ids as inputs. Node lookup searches the left operand, then the right, then this item.
 */
namespace Perception.RTFormulaDatabase.ParseStackItems
{
    #region References

    using global::Perception.Core.FormulaParser;
    using global::Perception.FormulaDatabase.Support;
    using global::Perception.ILO.Engine;
    using global::Perception.Interfaces.RTFormulas;

    using System.Collections.Generic;

    #endregion // References

    internal abstract class RTParseStackItemBasicOperation : RTParseStackItem
    {
        public RTParseStackItemBasicOperation(IRTFormulaDBWrapper mf, IRTFSourcesManaged sources, RTFormulaChannel channel, IParseStackItem LeftOperand, IParseStackItem RightOperand)
            : base(mf, sources, channel, null)
        {
            // Both operands must be RTParseStackItem instances. A failed cast leaves the field
            // null, and the subscriptions below then throw.
            m_LeftOperand = LeftOperand as RTParseStackItem;
            m_RightOperand = RightOperand as RTParseStackItem;
            m_LeftOperand.SourceChanged += new SourceChangedDelegate(OperandSourceChanged);
            m_RightOperand.SourceChanged += new SourceChangedDelegate(OperandSourceChanged);
            m_LeftOperand.ErrorInfos.ErrorInfosChanged += new ErrorInfos.ErrorInfosChangedEvent(OperandErrorStatusChanged);
            m_RightOperand.ErrorInfos.ErrorInfosChanged += new ErrorInfos.ErrorInfosChangedEvent(OperandErrorStatusChanged);
            // Run once here so that errors the operands already carry show up on this item before
            // any change event fires.
            OperandErrorStatusChanged();
        }

        public override void Dispose()
        {
            // The handlers are detached before the operands are disposed, and base.Dispose runs
            // last.
            m_LeftOperand.SourceChanged -= new SourceChangedDelegate(OperandSourceChanged);
            m_RightOperand.SourceChanged -= new SourceChangedDelegate(OperandSourceChanged);
            m_LeftOperand.ErrorInfos.ErrorInfosChanged -= new ErrorInfos.ErrorInfosChangedEvent(OperandErrorStatusChanged);
            m_RightOperand.ErrorInfos.ErrorInfosChanged -= new ErrorInfos.ErrorInfosChangedEvent(OperandErrorStatusChanged);
            m_LeftOperand.Dispose();
            m_RightOperand.Dispose();
            base.Dispose();
        }

        /// <summary>
        /// The error set is rebuilt from scratch on every change. The left errors are copied with
        /// the no-event variant and the right errors with SetErrors, so only the final step is
        /// meant to notify listeners.
        /// </summary>
        private void OperandErrorStatusChanged()
        {
            ErrorInfos.ClearErrors();
            ErrorInfos.SetErrorsNoEvent(m_LeftOperand.ErrorInfos, true);
            ErrorInfos.SetErrors(m_RightOperand.ErrorInfos);
        }

        private void OperandSourceChanged()
        {
            FireSourceChanged();
        }

        public override bool CanDeployToMainframe()
        {
            bool bRes = false;
            // The right operand is asked only when the left operand can deploy; a false on the
            // left short-circuits the check.
            bRes = m_LeftOperand.CanDeployToMainframe();
            if (bRes)
                bRes = m_RightOperand.CanDeployToMainframe();
            return bRes;
        }

        public override CtrlRTFormulaDBResult AddNodesToMainframe(bool topOfStack)
        {
            // Both operands are deployed with topOfStack set to false and their results are
            // ignored; only this node's add result is returned.
            m_LeftOperand.AddNodesToMainframe(false);
            m_RightOperand.AddNodesToMainframe(false);
            int formulaId = FormulaID;
            int nodeId = NodeId;
            int leftNodeId = m_LeftOperand.NodeId;
            int rightNodeId = m_RightOperand.NodeId;
            // The input list is ordered left, then right, which matches GetArgument indices 0 and
            // 1.
            return MainFrame.RTFDBAddFunctionNode(formulaId, nodeId, BinaryOper, new List<int> { leftNodeId, rightNodeId });
        }

        public override ErrorInfos CheckFunctionParameterDeployment()
        {
            // The ErrorInfos returned by the left operand is the object that gets extended with
            // the right operand's errors and then returned.
            ErrorInfos errInfos = m_LeftOperand.CheckFunctionParameterDeployment();
            errInfos.SetErrors(m_RightOperand.CheckFunctionParameterDeployment());
            return errInfos;
        }

        public override bool ContainsNode(int nodeId)
        {
            // Only the children are compared, each by its own id or its subtree; this item's own
            // NodeId is not tested here.
            if (m_LeftOperand.NodeId == nodeId || m_LeftOperand.ContainsNode(nodeId))
                return true;
            return m_RightOperand.NodeId == nodeId || m_RightOperand.ContainsNode(nodeId);
        }

        protected abstract CtrlRTFormulaDBOperation BinaryOper { get; }

        /// <summary>
        /// The operands are searched before this item's own id.
        /// </summary>
        internal override RTParseStackItem ParseItemFromNode(int nodeId)
        {
            RTParseStackItem retVal = m_LeftOperand.ParseItemFromNode(nodeId);
            if (null == retVal)
                retVal = m_RightOperand.ParseItemFromNode(nodeId);
            if (null == retVal)
                retVal = base.ParseItemFromNode(nodeId);
            return retVal;
        }

        /// <summary>
        /// Index 0 is the left operand and index 1 the right; any other index returns null.
        /// </summary>
        internal override RTParseStackItem GetArgument(int nIndex)
        {
            if (0 == nIndex)
                return m_LeftOperand;
            else if (1 == nIndex)
                return m_RightOperand;
            return null;
        }

        #region Members

        protected RTParseStackItem m_LeftOperand;
        protected RTParseStackItem m_RightOperand;

        #endregion // Members
    }

}  // namespace Perception.RTFormulaDatabase.ParseStackItems
