namespace Perception.FormulaDatabase.Tokenizer
{
    /// <summary>The name of a source (channel or other formula) read by a formula.</summary>
    public class TokenVariableName : Token
    {
        public TokenVariableName(string varName, int position)
            : base(varName, position)
        {
        }

        public string VarName
        {
            get { return TokenText; }
        }
    }
}
