namespace Perception.FormulaDatabase.Functions
{
    /// <summary>Describes a formula function of the (offline) formula database and creates it.</summary>
    public interface IFunctionInfo
    {
        string Name { get; }
        string Description { get; }
        string Category { get; }
        string Example { get; }
        string[] ParameterDescriptions { get; }
        /// <summary>Names of the parameters; their count is the most arguments the function takes.</summary>
        string[] ParameterNames { get; }
        int MinimumParameterCount { get; }
        IFunction CreateFunction();
    }
}
