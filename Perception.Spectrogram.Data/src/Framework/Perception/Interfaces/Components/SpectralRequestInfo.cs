using Perception.FFT;

namespace Perception.Interfaces.Components
{
    /// <summary>
    /// What one spectrogram data request computes: the span of the signal and the spectral settings
    /// the frames are made with.
    /// </summary>
    public readonly struct SpectralRequestInfo
    {
        public SpectralRequestInfo(double startTime, double endTime, int frameSize, SpectrumType spectrumType, FFTWindow window, SpectralDisplayYAxisStyle yAxisStyle, AverageMethod averaging, double overlap, bool isRecording)
        {
            StartTime = startTime;
            EndTime = endTime;
            FrameSize = frameSize;
            SpectrumType = spectrumType;
            Window = window;
            YAxisStyle = yAxisStyle;
            Averaging = averaging;
            Overlap = overlap;
            IsRecording = isRecording;
        }

        public double StartTime { get; }

        public double EndTime { get; }

        public int FrameSize { get; }

        public SpectrumType SpectrumType { get; }

        public FFTWindow Window { get; }

        public SpectralDisplayYAxisStyle YAxisStyle { get; }

        public AverageMethod Averaging { get; }

        /// <summary>
        /// Overlap of neighbouring frames as a fraction of a frame (0 = none).
        /// </summary>
        public double Overlap { get; }

        public bool IsRecording { get; }
    }
}
