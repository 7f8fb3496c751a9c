namespace Perception.Filtering
{
    /// <summary>
    /// The specification an IIR filter is designed from.
    /// </summary>
    public class DigitalFilter
    {
        public perFilterType  FilterType = perFilterType.Butterworth;
        public perFilterShape Shape      = perFilterShape.LowPass;

        /// <summary>
        /// Order of the low-pass prototype; band shapes have twice as many poles.
        /// </summary>
        public int nOrder = 2;

        /// <summary>
        /// Lower corner frequency (Hz): the corner of a high-pass filter.
        /// </summary>
        public double dLowFreq;

        /// <summary>
        /// Upper corner frequency (Hz): the corner of a low-pass filter.
        /// </summary>
        public double dHighFreq;

        /// <summary>
        /// Pass band ripple in dB (Chebyshev).
        /// </summary>
        public double dRp;

        /// <summary>
        /// Stop band attenuation in dB.
        /// </summary>
        public double dRs;

        /// <summary>
        /// Sampling frequency (Hz).
        /// </summary>
        public double dFs;
    }
}
