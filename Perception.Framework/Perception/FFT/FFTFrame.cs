/*
 * Holds the lines of one spectrum and answers lookups by frequency. Create runs the samples
 * through FFT.Spectrum and derives the line spacing and time span from the sample count and rate.
 * GetValueAtFrequency builds on GetBinIndexAtFrequency: it takes the line at or below the
 * frequency and either picks it or its neighbour, or blends the two by the offset.
 */
using System;
using Perception.Interfaces.Components;

namespace Perception.FFT
{
    /// <summary>
    /// A spectrum computed from, or holding, the lines of one frame.
    /// </summary>
    public class FFTFrame : IFFTFrame
    {
        public FFTFrame(double[] data, double minimumFrequency, double lineSpacing, double startTime, double endTime, SpectrumType spectrumType)
        {
            // A null array becomes an empty one, so BinCount is 0 and every lookup returns -1 or
            // false instead of throwing.
            Data = data ?? new double[0];
            MinimumFrequency = minimumFrequency;
            LineSpacing = lineSpacing;
            StartTime = startTime;
            EndTime = endTime;
            SpectrumType = spectrumType;
        }

        /// <summary>
        /// The spectrum of samples taken at sampleRate from startTime on.
        /// </summary>
        public static FFTFrame Create(float[] samples, double sampleRate, double startTime, FFTWindow window, SpectrumType spectrumType)
        {
            float[] spectrum = FFT.Spectrum(samples, sampleRate, window, spectrumType);
            // The spectrum starts at DC, so the minimum frequency is 0. For example, 1024 samples
            // at 1024 Hz give 1 Hz spacing and an EndTime one second after startTime.
            return new FFTFrame(System.Array.ConvertAll(spectrum, v => (double)v), 0.0, sampleRate / samples.Length, startTime, startTime + samples.Length / sampleRate, spectrumType);
        }

        public double[] Data { get; }

        public int BinCount => Data.Length;

        public double MinimumFrequency { get; }

        public double LineSpacing { get; }

        public double StartTime { get; }

        public double EndTime { get; }

        public SpectrumType SpectrumType { get; set; }

        public SpectralDisplayYAxisStyle YAxisStyle { get; set; }

        public double MaximumFrequency => MinimumFrequency + (BinCount - 1) * LineSpacing;

        public int GetBinIndexAtFrequency(double frequency, out double offset, bool logScale)
        {
            offset = 0;
            if (BinCount == 0 || double.IsNaN(frequency) || frequency < MinimumFrequency || frequency > MaximumFrequency)
                return -1;

            double position = (frequency - MinimumFrequency) / LineSpacing;
            // Min keeps a floating-point excess at exactly MaximumFrequency inside the last line.
            int index = Math.Min((int)Math.Floor(position), BinCount - 1);
            offset = position - index;
            // On a log scale the offset becomes the fraction of the way in log frequency. Lines at
            // 10 and 20 Hz with 14.14 Hz give 0.5 instead of the linear 0.414. A lower line at 0
            // Hz has no logarithm, so the linear offset is kept there.
            if (logScale && offset > 0 && index + 1 < BinCount)
            {
                double lower = MinimumFrequency + index * LineSpacing;
                double upper = lower + LineSpacing;
                if (lower > 0)
                    offset = Math.Log(frequency / lower) / Math.Log(upper / lower);
            }
            return index;
        }

        public bool GetValueAtFrequency(double frequency, out double value, bool logScale, bool nearest)
        {
            value = double.NaN;
            int index = GetBinIndexAtFrequency(frequency, out double offset, logScale);
            if (index < 0)
                return false;
            if (nearest)
            {
                // The upper line wins from halfway on, unless the lower line is the last one.
                value = Data[offset >= 0.5 && index + 1 < BinCount ? index + 1 : index];
                return true;
            }
            // The blend is linear in value, using the offset from above, which is logarithmic when
            // logScale is set.
            value = index + 1 < BinCount ? Data[index] + offset * (Data[index + 1] - Data[index]) : Data[index];
            return true;
        }
    }
}
