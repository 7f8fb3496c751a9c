// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): an object of the engine's problem tree: the acquisition system, its mainframes and the program parts that add themselves to it.
namespace Perception.Interfaces
{
    /// <summary>An object that reports problems (shown in the program's problem list).</summary>
    public interface IProblemProvider
    {
        event ProblemDelegate ProblemAdded;
        event ProblemDelegate ProblemRemoved;
        event ProblemDelegate AggregateProblemAdded;
        event ProblemDelegate AggregateProblemRemoved;
        event ProblemProviderNameDelegate ProviderNameChanged;

        int ProblemCount { get; }
        int AggregateProblemCount { get; }
        string Name { get; }
        ProblemProviderType ProviderType { get; }
        IProblemProvider Parent { get; }
        IProblem Problem(int Index);
        IProblem AggregateProblem(int Index);
    }
}
