// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): the problem the engine or a program part reports.
namespace Perception.Interfaces
{
    /// <summary>A problem reported by a provider: its code, the object it is about and extra data.</summary>
    public interface IProblem
    {
        IProblemProvider Provider { get; }
        ProblemType ID { get; }
        string Source { get; }
        object Data { get; }
    }
}
