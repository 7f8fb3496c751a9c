/*
 * Leaf that holds a raw token and has no mainframe representation. It reports that it cannot
 * deploy, and a deployment attempt anyway returns inconsistent data instead of adding a node.
 */
namespace Perception.RTFormulaDatabase.ParseStackItems
{
    #region References

    using global::Perception.ILO.Engine;
    using global::Perception.FormulaDatabase.Tokenizer;

    #endregion // References

    internal class RTParseStackItemToken : RTParseStackItem
    {
        public RTParseStackItemToken(IRTFormulaDBWrapper mf, RTFormulaChannel channel, Token token) : base(mf, null, channel, null)
        {
            m_Token = token;
        }

        /// <summary>
        /// The base behaviour is restated explicitly: this item reports false.
        /// </summary>
        public override bool CanDeployToMainframe()
        {
            return false;
        }

        /// <summary>
        /// Deployment of this item is never valid, so no node is added.
        /// </summary>
        public override CtrlRTFormulaDBResult AddNodesToMainframe(bool topOfStack)
        {
            return CtrlRTFormulaDBResult.CRTFD_INCONSISTENT_DATA;
        }

        #region Members

        private Token m_Token;

        #endregion // Members
    }

}  // namespace Perception.RTFormulaDatabase.ParseStackItems
