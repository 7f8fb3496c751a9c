namespace Perception.Interfaces
{
    /// <summary>The outcome of one script (macro) action.</summary>
    public enum ScriptActionResult
    {
        Success = 0,
        Error = 1,
        Failed = 2,
        NotFound = 3,
        Retry = 4,
        ScriptAbort = 5,
    }
}
