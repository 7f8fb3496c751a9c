/*
 * Describes one spectrogram frame: float data, bin count, minimum value, source FFT frame and
 * settable X span.
 */
using Perception.FFT;

namespace Perception.Interfaces.Components
{
    public interface ISpectrogramFrame
    {
        int BinCount { get; }
        float[] Data { get; }
        IFFTFrame FFTFrame { get; }
        float MinimumValue { get; }
        double XEnd { get; set; }
        double XStart { get; set; }
    }
}
