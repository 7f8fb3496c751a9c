/*
 * Leaf for a numeric literal. Its value is read from the token, it reports itself as a constant
 * input source, and it deploys as one scalar mainframe node. The Value property is virtual, so the
 * source info and the deployment both follow any override.
 */
namespace Perception.RTFormulaDatabase.ParseStackItems
{
    #region References

    using global::Perception.ILO.Engine;
    using global::Perception.FormulaDatabase.Tokenizer;
    using global::Perception.Interfaces.RTFormulas;

    #endregion // References

    internal class RTParseStackItemNumerical : RTParseStackItem
    {
        private TokenNumericalValue m_Token;

        public RTParseStackItemNumerical(IRTFormulaDBWrapper mf, IRTFSourcesManaged sources, RTFormulaChannel channel, Token NumToken) 
            : base(mf, sources, channel, null)
        {
            // If the token is not a TokenNumericalValue, the field stays null and reading Value
            // then throws.
            m_Token = NumToken as TokenNumericalValue;
        }

        public virtual double Value
        {
            get
            {
                return m_Token.Value;
            }
        }

        public TokenNumericalValue Token
        {
            get { return m_Token; }
            private set { m_Token = value; }
        }

        /// <summary>
        /// A constant has no recorder, channel or bit, so those ids are set to -1. The value comes
        /// from the virtual Value, so the negated subclass reports the negative value here.
        /// </summary>
        public override CtrlRTFormulaDBResult GetInputSourceInfo(out CtrlRTFormulaDBSourceType sourceTypeIn, out int recorderIdIn, out int channelIdIn, out int bitIdIn, out double constVal)
        {
            sourceTypeIn = CtrlRTFormulaDBSourceType.CRTFD_SOURCE_CONSTANT;
            recorderIdIn = -1;
            channelIdIn = -1;
            bitIdIn = -1;
            constVal = this.Value;
            return CtrlRTFormulaDBResult.CRTFD_OK;
        }

        /// <summary>
        /// A literal can always be deployed because it needs no operands.
        /// </summary>
        public override bool CanDeployToMainframe()
        {
            return true;
        }

        public override CtrlRTFormulaDBResult AddNodesToMainframe(bool topOfStack)
        {
            int formulaID = FormulaID;
            int nodeId = NodeId;
            double value = Value;
            // The scalar node is added under this formula's id and this item's node id with the
            // current Value.
            return MainFrame.RTFDBAddScalarNode(formulaID, nodeId, value);
        }
    }

}  // namespace Perception.RTFormulaDatabase.ParseStackItems
