namespace Perception.FFT
{
    /// <summary>
    /// The window applied to a frame before its transform.
    /// </summary>
    public enum FFTWindow
    {
        WINDOW_RECTANGULAR,
        WINDOW_HANNING,
        Hanning = WINDOW_HANNING,
        WINDOW_HAMMING,
        WINDOW_BARTLETT,
        WINDOW_WELCH,
        WINDOW_BLACKMAN_COMMON,
        WINDOW_BLACKMAN_LINEARDECAY,
        WINDOW_BLACKMAN_PEAKHOLDSIDELOBE,
        WINDOW_AGILENT_MAXFLAT,
        WINDOW_AGILENT_936_FLATTOP,
        WINDOW_KAISER_BESSEL,
        WINDOW_TUKEY,
        TRAPEZOID = WINDOW_TUKEY
    }
}
