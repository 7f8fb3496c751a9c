namespace Perception.Controls.ValueLogger
{
    /// <summary>How a value log entry was made.</summary>
    public enum LogEntryType
    {
        ManualEntry = 0,
        Automatic = 1,
    }
}
