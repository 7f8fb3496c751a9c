namespace Perception.FFT
{
    /// <summary>
    /// Shows the average only once the frame count is reached.
    /// </summary>
    public class FullAverageTrackingBehaviour : IAveragingTrackingBehaviour
    {
        public bool IsResultReady(int count, int maxFrameCount) => count >= maxFrameCount;

        public bool ContinuesPastFrameCount => false;
    }
}
