namespace Perception.FFT
{
    /// <summary>
    /// When an averager shows its result and whether it goes on taking frames once the frame
    /// count is reached.
    /// </summary>
    public interface IAveragingTrackingBehaviour
    {
        /// <summary>
        /// True when the average of count frames (of at most maxFrameCount) is to be shown.
        /// </summary>
        bool IsResultReady(int count, int maxFrameCount);

        /// <summary>
        /// True when frames past maxFrameCount still change the average.
        /// </summary>
        bool ContinuesPastFrameCount { get; }
    }
}
