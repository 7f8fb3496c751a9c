/*
 * Keeps each line's largest value across frames, and its tracking behaviour shows the result from
 * the first frame on and lets later frames past MaxFrameCount still raise the peaks.
 */
namespace Perception.FFT.Averaging_Classes
{
    /// <summary>
    /// Keeps the largest value each line had.
    /// </summary>
    public class PeakHoldAverager : BaseFFTAverager
    {
        public PeakHoldAverager(SpectrumType spectrumType)
            : base(spectrumType)
        {
            TrackingBehaviour = new SingleFrameExponentialTrackingBehaviour();
        }

        protected override float Combine(float average, float value, int count, bool first)
        {
            return first || value > average ? value : average;
        }
    }
}
