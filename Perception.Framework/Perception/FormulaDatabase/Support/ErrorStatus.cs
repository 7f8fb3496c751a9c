namespace Perception.FormulaDatabase.Support
{
    /// <summary>
    /// Severity of a formula error, from a warning up to a fatal error. The callers use several names for
    /// the same level.
    /// </summary>
    public enum ErrorStatus
    {
        None = 0,
        WARNING = 1,
        ERROR_STATUS_WARNING = 1,
        Error = 2,
        IDS_RESULT_ERRORS = 2,
        CriticalError = 3,
        FatalError = 4,
    }
}
