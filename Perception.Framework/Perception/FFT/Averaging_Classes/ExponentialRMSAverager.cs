namespace Perception.FFT.Averaging_Classes
{
    /// <summary>
    /// Exponential averaging of the squared frames, shown as its root.
    /// </summary>
    public class ExponentialRMSAverager : LinearRMSAverager
    {
        public ExponentialRMSAverager(SpectrumType spectrumType)
            : base(spectrumType)
        {
            TrackingBehaviour = new SingleFrameExponentialTrackingBehaviour();
        }
    }
}
