using Perception.Interfaces.Components;

namespace Perception.FFT
{
    /// <summary>
    /// One spectrum: its lines from MinimumFrequency on, LineSpacing apart, computed from the
    /// signal between StartTime and EndTime.
    /// </summary>
    public interface IFFTFrame
    {
        double[] Data { get; }

        int BinCount { get; }

        double MinimumFrequency { get; }

        double LineSpacing { get; }

        double StartTime { get; }

        double EndTime { get; }

        SpectrumType SpectrumType { get; set; }

        SpectralDisplayYAxisStyle YAxisStyle { get; set; }

        /// <summary>
        /// The line at or below the frequency, and how far (0..1) the frequency lies towards the
        /// next line, on a linear or a logarithmic frequency scale; -1 outside the spectrum.
        /// </summary>
        int GetBinIndexAtFrequency(double frequency, out double offset, bool logScale);

        /// <summary>
        /// The value at the frequency, interpolated between its lines (or of the nearest line);
        /// false and NaN outside the spectrum.
        /// </summary>
        bool GetValueAtFrequency(double frequency, out double value, bool logScale, bool nearest);
    }
}
