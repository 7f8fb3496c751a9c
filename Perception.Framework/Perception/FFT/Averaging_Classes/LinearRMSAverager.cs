using System;

using Perception.FFT;

namespace Perception.FFT.Averaging_Classes
{
    /// <summary>
    /// The root of the mean of the squared frames: averages the power of amplitude spectra.
    /// </summary>
    public class LinearRMSAverager : BaseFFTAverager
    {
        public LinearRMSAverager(SpectrumType spectrumType)
            : base(spectrumType)
        {
        }

        protected override float Combine(float average, float value, int count, bool first)
        {
            if (first)
                return Math.Abs(value);
            double meanSquare = average * (double)average;
            return (float)Math.Sqrt(meanSquare + (value * (double)value - meanSquare) / count);
        }
    }
}
