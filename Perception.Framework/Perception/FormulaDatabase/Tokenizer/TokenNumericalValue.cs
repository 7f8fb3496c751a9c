/*
 * Keeps the parsed number together with its exact source text and its position in the formula.
 */
namespace Perception.FormulaDatabase.Tokenizer
{
    /// <summary>A number written in a formula.</summary>
    public class TokenNumericalValue : Token
    {
        public TokenNumericalValue(string tokenText, double value, int position)
            : base(tokenText, position)
        {
            Value = value;
        }

        public double Value { get; private set; }
    }
}
