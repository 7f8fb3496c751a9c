/*
 * Wraps a float-based frame averager behind IFFTAverager. The constructor takes that averager from
 * the factory, or builds one itself for the averaging method. Add converts each frame's double
 * data to float, feeds it in, and wraps the averaged result as a new frame. With no averager, or
 * when AddFrame returns false, the frame passes through unchanged.
 */
using Perception.FFT.Averaging_Classes;
using Perception.Interfaces.Components;

namespace Perception.FFT
{
    /// <summary>
    /// Averages the frames of a data trace with the averager the factory makes for the method
    /// (the frames pass unchanged when there is none, e.g. without averaging).
    /// </summary>
    public class FFTAverager : IFFTAverager
    {
        private readonly SpectrumType _spectrumType;
        private readonly IBaseFFTAverager _averager;

        public FFTAverager(int frameCount, AverageMethod method, SpectrumType spectrumType, SpectralDisplayYAxisStyle yAxisStyle, int frameSize, string timeDataSource, int sweepId, FFTWindow window, IFFTDataTrace dataTrace, ISpectralFactory factory)
        {
            Method = method;
            _spectrumType = spectrumType;
            // A null factory, or a factory that returns null, falls back to CreateDefault; for a
            // method with no case there, _averager stays null.
            _averager = factory?.CreateBaseAverager(frameCount, method, spectrumType) ?? CreateDefault(method, spectrumType);
            // Set after the averager exists, so the count reaches its MaxFrameCount.
            FrameCount = frameCount;
        }

        public AverageMethod Method { get; }

        public int FrameCount
        {
            // Reads 1 when there is no averager, matching the pass-through behaviour.
            get => _averager?.MaxFrameCount ?? 1;
            set
            {
                if (_averager != null)
                    _averager.MaxFrameCount = value;
            }
        }

        public IFFTFrame Add(IFFTFrame frame)
        {
            // A false return from AddFrame leaves the input frame as the answer.
            if (_averager == null || frame == null || !_averager.AddFrame(System.Array.ConvertAll(frame.Data, v => (float)v)))
                return frame;
            // The averaged result keeps the input frame's frequency axis and time span, with the
            // spectrum type given to this averager.
            return new FFTFrame(System.Array.ConvertAll(_averager.Result, v => (double)v), frame.MinimumFrequency, frame.LineSpacing, frame.StartTime, frame.EndTime, _spectrumType);
        }

        public void Reset()
        {
            _averager?.Reset();
        }

        private static IBaseFFTAverager CreateDefault(AverageMethod method, SpectrumType spectrumType)
        {
            switch (method)
            {
                case AverageMethod.Linear: return new LinearAverager(spectrumType);
                case AverageMethod.Exponential: return new ExponentialAverager(spectrumType);
                case AverageMethod.Peak: return new PeakHoldAverager(spectrumType);
                case AverageMethod.LinearRMS: return new LinearRMSAverager(spectrumType);
                case AverageMethod.ExponentialRMS: return new ExponentialRMSAverager(spectrumType);
                // Any other method gives null, and so pass-through.
                default: return null;
            }
        }
    }
}
