namespace Perception.FFT.Averaged_Tracking_Behaviours
{
    /// <summary>
    /// Shows whatever average the frames so far give, and keeps averaging past the frame count.
    /// </summary>
    public class BestEffortTrackingBehaviour : IAveragingTrackingBehaviour
    {
        public bool IsResultReady(int count, int maxFrameCount) => count > 0;

        public bool ContinuesPastFrameCount => true;
    }
}
