/*
 * Base node of the real-time formula parse tree. Each item is a channel base that adds its own
 * error collection and a settable integer State, and by default it cannot be deployed to the
 * mainframe. Composite subclasses override deployment, operand access and node lookup so that they
 * combine the results of their children.
 */
namespace Perception.RTFormulaDatabase.ParseStackItems
{
    #region References

    using System.Collections.Generic;

    using global::Perception.ILO.Engine;
    using global::Perception.Win32;
    using global::Perception.FormulaDatabase.Support;
    using global::Perception.RTFormulaDatabase.Functions;

    #endregion // References

    public class RTParseStackItem : RTFDBChannelBase, Core.FormulaParser.IParseStackItem
    {
        public RTParseStackItem(IRTFormulaDBWrapper mf, Interfaces.RTFormulas.IRTFSourcesManaged sources, RTFormulaChannel channel, IRTFunctionInfo functionInfo)
            : base(mf, sources, channel, functionInfo)
        {
            // Each item owns its ErrorInfos so that parent items can subscribe to its
            // ErrorInfosChanged event and merge its errors into their own.
            m_ErrorInfos = new ErrorInfos();
        }

        public ErrorInfos ErrorInfos { get { return m_ErrorInfos; } }
        public int State { get; set; } = 0;

        /// <summary>
        /// A plain item has no mainframe representation, so it reports false here.
        /// </summary>
        public override bool CanDeployToMainframe()
        {
            return false;
        }

        /// <summary>
        /// Deploying an item that reported it cannot deploy is answered with inconsistent data
        /// rather than adding any node.
        /// </summary>
        public override CtrlRTFormulaDBResult AddNodesToMainframe(bool topOfStack)
        {
            return CtrlRTFormulaDBResult.CRTFD_INCONSISTENT_DATA;
        }

        protected override List<RTParseStackItem> GetFunctionOperands()
        {
            return null;
        }

        /// <summary>
        /// Leaf lookup matches only this item's own NodeId and otherwise returns null, which lets
        /// composite items fall through to their next candidate.
        /// </summary>
        internal override RTParseStackItem ParseItemFromNode(int nodeId)
        {
            if (NodeId == nodeId)
                return this;
            return null;
        }

        #region private Members

        private ErrorInfos m_ErrorInfos;

        #endregion
    }

}  // namespace Perception.RTFormulaDatabase.ParseStackItems
