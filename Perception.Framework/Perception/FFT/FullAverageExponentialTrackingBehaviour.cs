namespace Perception.FFT
{
    /// <summary>
    /// Shows the average once the frame count is reached and keeps averaging past it.
    /// </summary>
    public class FullAverageExponentialTrackingBehaviour : IAveragingTrackingBehaviour
    {
        public bool IsResultReady(int count, int maxFrameCount) => count >= maxFrameCount;

        public bool ContinuesPastFrameCount => true;
    }
}
