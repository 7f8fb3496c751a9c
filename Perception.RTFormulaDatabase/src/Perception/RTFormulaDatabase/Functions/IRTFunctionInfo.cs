using Perception.FormulaDatabase.Support;
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.ParseStackItems;

namespace Perception.RTFormulaDatabase.Functions
{
    /// <summary>
    /// Describes a real-time formula function (its name, parameters and texts) and checks the arguments
    /// of a call before it creates the function's node.
    /// </summary>
    public interface IRTFunctionInfo
    {
        string Name { get; }
        string Description { get; }
        string Category { get; }
        string Example { get; }
        RTFunctionInputParameterType[] ParameterTypes { get; }
        RTFunctionOutputParameterType ResultValueType { get; }
        string[] ParameterDescriptions { get; }
        /// <summary>Names of the parameters; their count is the most arguments the function takes.</summary>
        string[] ParameterNames { get; }
        int MinimumParameterCount { get; }

        /// <summary>Gives the function node, or null with errorInfo set when the arguments are wrong.</summary>
        RTFDBChannelBase CreateRTFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, int lineNr, string name, RTParseStackItem[] operands, out ErrorInfo errorInfo);
    }
}
