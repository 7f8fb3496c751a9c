namespace Perception.Core.FormulaParser
{
    /// <summary>The argument list of a function call; the parser adds the arguments after the first one.</summary>
    public interface IParseStackItemArguments : IParseStackItem
    {
        void Add(IParseStackItem item);
    }
}
