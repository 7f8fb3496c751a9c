namespace Perception.FFT.Averaging_Classes
{
    /// <summary>
    /// Exponential averaging: the mean of the first MaxFrameCount frames, after which each new
    /// frame weighs 1/MaxFrameCount, so older frames fade away.
    /// </summary>
    public class ExponentialAverager : LinearAverager
    {
        public ExponentialAverager(SpectrumType spectrumType)
            : base(spectrumType)
        {
            TrackingBehaviour = new SingleFrameExponentialTrackingBehaviour();
        }
    }
}
