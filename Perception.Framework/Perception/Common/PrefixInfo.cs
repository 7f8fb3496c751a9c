namespace Perception.Common
{
    /// <summary>
    /// A character that starts a special kind of entry in an editor with autocomplete (e.g. '@' before a
    /// function name), the character that ends it, and the provider's own tag for it.
    /// </summary>
    public class PrefixInfo
    {
        public PrefixInfo(char prefix, char terminator, object info)
        {
            Prefix = prefix;
            Terminator = terminator;
            Info = info;
        }

        public char Prefix { get; private set; }
        public char Terminator { get; private set; }
        public object Info { get; private set; }
    }
}
