namespace Perception.FFT
{
    /// <summary>
    /// An item computed in a queue, with its state.
    /// </summary>
    public interface IQueueStateItem
    {
        QueueItemState ItemState { get; }
    }
}
