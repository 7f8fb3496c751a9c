namespace Perception.FFT.Averaging_Classes
{
    /// <summary>
    /// The arithmetic mean of the frames (a running mean over MaxFrameCount frames).
    /// </summary>
    public class LinearAverager : BaseFFTAverager
    {
        public LinearAverager(SpectrumType spectrumType)
            : base(spectrumType)
        {
        }

        protected override float Combine(float average, float value, int count, bool first)
        {
            return first ? value : average + (value - average) / count;
        }
    }
}
