namespace Perception.Interfaces
{
    /// <summary>A problem reported by a provider: its code, the object it is about and extra data.</summary>
    public interface IProblem
    {
        IProblemProvider Provider { get; }
        ProblemType Type { get; }
        string Source { get; }
        object Data { get; }
    }
}
