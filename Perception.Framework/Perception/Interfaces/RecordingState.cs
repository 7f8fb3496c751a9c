namespace Perception.Interfaces
{
    /// <summary>What the acquisition does with its recording; Unknown before its first state event.</summary>
    public enum RecordingState
    {
        Unknown,
        Idle,
        Recording,
        Paused,
    }
}
