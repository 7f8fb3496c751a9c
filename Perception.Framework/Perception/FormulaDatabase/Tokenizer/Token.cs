namespace Perception.FormulaDatabase.Tokenizer
{
    /// <summary>A piece of formula text as the tokenizer cut it out, with its position in the text.</summary>
    public class Token
    {
        public Token(string tokenText, int position)
        {
            TokenText = tokenText;
            Position = position;
        }

        public string TokenText { get; private set; }
        public int Position { get; private set; }

        public override string ToString()
        {
            return TokenText;
        }
    }
}
