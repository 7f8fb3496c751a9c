namespace Perception.Interfaces
{
    /// <summary>
    /// Code of a reported problem. The high byte gives the severity (1 warning, 2 error), the rest names
    /// the problem; providers pass their own codes.
    /// </summary>
    public enum ProblemType
    {
        None = 0,
    }
}
