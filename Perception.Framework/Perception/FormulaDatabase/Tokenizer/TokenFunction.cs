namespace Perception.FormulaDatabase.Tokenizer
{
    /// <summary>The name of a called function (the text after '@').</summary>
    public class TokenFunction : Token
    {
        public TokenFunction(string functionName, int position)
            : base(functionName, position)
        {
        }
    }
}
