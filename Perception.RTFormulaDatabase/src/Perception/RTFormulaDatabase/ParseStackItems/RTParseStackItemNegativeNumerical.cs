/*
 * A numeric constant that reuses another numerical item's token but reports that value negated.
 * Through the base class it then reports and deploys the negated value. For example, a token with
 * value 2.5 gives -2.5.
 */
namespace Perception.RTFormulaDatabase.ParseStackItems
{
    #region References

    using global::Perception.ILO.Engine;
    using global::Perception.FormulaDatabase.Tokenizer;
    using global::Perception.Core.FormulaParser;
    using global::Perception.Interfaces.RTFormulas;

    #endregion // References

    internal class RTParseStackItemNegativeNumerical : RTParseStackItemNumerical
    {
        public RTParseStackItemNegativeNumerical(RTParseStackItemNumerical left, IRTFormulaDBWrapper mf, IRTFSourcesManaged sources, RTFormulaChannel channel) : base(mf, sources, channel, left.Token)
        {
            this.left = left;
        }

        public override double Value
        {
            // The token is not changed; the sign is flipped on each read of base.Value.
            get { return base.Value * -1; }
        }

        IParseStackItem left;
    }

}  // namespace Perception.RTFormulaDatabase.ParseStackItems
