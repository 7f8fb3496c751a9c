namespace Perception.FFT
{
    /// <summary>
    /// Shows the average after every frame and keeps averaging past the frame count.
    /// </summary>
    public class SingleFrameExponentialTrackingBehaviour : IAveragingTrackingBehaviour
    {
        public bool IsResultReady(int count, int maxFrameCount) => count > 0;

        public bool ContinuesPastFrameCount => true;
    }
}
