using Perception.FormulaDatabase.Support;

namespace Perception.Core.FormulaParser
{
    /// <summary>A node of a parsed formula, made by an IParseStackItemFactory; it keeps its own errors.</summary>
    public interface IParseStackItem
    {
        ErrorInfos ErrorInfos { get; }
    }
}
