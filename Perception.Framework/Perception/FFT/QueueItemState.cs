namespace Perception.FFT
{
    /// <summary>
    /// Where a queued frame computation is.
    /// </summary>
    public enum QueueItemState
    {
        IDLE,
        PROCESSING,
        DONE,
        CANCELLED
    }
}
