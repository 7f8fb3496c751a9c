/*
 * Wraps the function token so that the function call item can read the name text; it carries no
 * deployable node of its own.
 */
namespace Perception.RTFormulaDatabase.ParseStackItems
{
    #region References

    using global::Perception.ILO.Engine;
    using global::Perception.FormulaDatabase.Tokenizer;

    #endregion // References

    internal class RTParseStackItemFunctionName : RTParseStackItem
    {
        public RTParseStackItemFunctionName(IRTFormulaDBWrapper mf, RTFormulaChannel channel, Token token) : base(mf, null, channel, null)
        {
            // If the token is not a TokenFunction, the field stays null and reading FunctionName
            // then throws.
            m_Token = token as TokenFunction;
        }

        public string FunctionName
        {
            get 
            { 
                return m_Token.TokenText; 
            }
        }

        #region Members

        TokenFunction m_Token;

        #endregion // Members
    }

}  // namespace Perception.RTFormulaDatabase.ParseStackItems
