namespace Perception.Dialogs.Threads
{
    /// <summary>What a progress dialog shows: a message and, when not indeterminate, a percentage.</summary>
    public class ProgressInfo
    {
        public ProgressInfo(bool showPercentage)
        {
            ShowPercentage = showPercentage;
        }

        public bool ShowPercentage { get; private set; }
        public string Message { get; set; }
        public int Percentage { get; set; }
    }
}
