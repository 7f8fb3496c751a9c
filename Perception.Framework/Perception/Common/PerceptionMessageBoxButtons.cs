namespace Perception.Common
{
    /// <summary>The button sets of the program's message box.</summary>
    public enum PerceptionMessageBoxButtons
    {
        OK = 0,
        OKCancel = 1,
        YesNo = 2,
        YesNoCancel = 3,
        RetryCancel = 4,
        ContinueCancel = 5,
        CancelAbortRetryIgnore = 6,
    }
}
