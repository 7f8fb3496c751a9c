/*
 * Declares how every kind of formula node is built. Operators, unary minus and function calls
 * combine nodes built earlier, while numbers, function names, strings, variables and other tokens
 * each become a leaf from one Token. The implementation chooses the node types, so the tree a
 * parse yields depends on the factory passed in.
 */
using Perception.FormulaDatabase.Tokenizer;

namespace Perception.Core.FormulaParser
{
    /// <summary>Makes the nodes of a parsed formula; FormulaParseStack calls it while it parses.</summary>
    public interface IParseStackItemFactory
    {
        IParseStackItem CreateAdd(IParseStackItem left, IParseStackItem right);
        IParseStackItem CreateSubtract(IParseStackItem left, IParseStackItem right);
        IParseStackItem CreateMultiply(IParseStackItem left, IParseStackItem right);
        IParseStackItem CreateDivide(IParseStackItem left, IParseStackItem right);
        IParseStackItem CreateUnaryMinus(IParseStackItem left);
        IParseStackItem CreateFunction(IParseStackItem left, IParseStackItem varlist);
        IParseStackItem CreateVarlist(IParseStackItem left);
        IParseStackItem CreateStart();
        IParseStackItem CreateNumerical(Token token);
        IParseStackItem CreateFunctionName(Token token);
        IParseStackItem CreateString(Token token);
        IParseStackItem CreateVariable(Token token);
        IParseStackItem CreateTokern(Token token);
        IParseStackItem CreateEmptyArgument();
    }
}
