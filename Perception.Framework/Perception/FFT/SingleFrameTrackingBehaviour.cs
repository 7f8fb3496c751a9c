namespace Perception.FFT
{
    /// <summary>
    /// Shows the average after every frame; the average is complete at the frame count.
    /// </summary>
    public class SingleFrameTrackingBehaviour : IAveragingTrackingBehaviour
    {
        public bool IsResultReady(int count, int maxFrameCount) => count > 0;

        public bool ContinuesPastFrameCount => false;
    }
}
