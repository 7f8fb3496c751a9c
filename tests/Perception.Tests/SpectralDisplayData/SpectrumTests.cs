/*
 * Checks FFT frames built from generated sines: where the peak lies and its height, the number of
 * lines and the end time, and the scaling per spectrum type. It also checks interpolation between
 * lines in a frame built by hand, and that the transform refuses a length that is not a power of
 * two.
 */
using System;
using System.Linq;
using Perception.FFT;
using Xunit;

namespace Perception.Tests.SpectralDisplayData
{
    public class SpectrumTests
    {
        private static float[] Sine(double frequency, double amplitude, double sampleRate, int n)
        {
            // Sample i of a sine at the given frequency and amplitude, sampled at sampleRate.
            return Enumerable.Range(0, n).Select(i => (float)(amplitude * Math.Sin(2 * Math.PI * frequency * i / sampleRate))).ToArray();
        }

        [Fact]
        public void SpectrumOfASinePeaksAtItsFrequency()
        {
            // 1 kHz at 8192 samples/s over 1024 points: lines 8 Hz apart, the sine on line 125.
            var frame = FFTFrame.Create(Sine(1000, 2.0, 8192, 1024), 8192, 0.5, FFTWindow.WINDOW_HANNING, SpectrumType.Linear);

            int peak = Array.IndexOf(frame.Data, frame.Data.Max());
            Assert.Equal(1000.0, frame.MinimumFrequency + peak * frame.LineSpacing);
            Assert.Equal(2.0, frame.Data[peak], 3);
            // 1024 points give 1024/2 + 1 = 513 lines. The frame ends one frame length, 0.125 s,
            // after its 0.5 s start.
            Assert.Equal(513, frame.BinCount);
            Assert.Equal(0.5 + 1024 / 8192.0, frame.EndTime);
        }

        [Theory]
        [InlineData(SpectrumType.Linear, 2.0)]
        [InlineData(SpectrumType.AutoPower, 2.0)]
        [InlineData(SpectrumType.PSD, 2.0 / 8.0)]
        public void ScalingFollowsTheSpectrumType(SpectrumType type, double expected)
        {
            // Rectangular window, sine amplitude 2 on line 125: A, A²/2, A²/2 per line width.
            var frame = FFTFrame.Create(Sine(1000, 2.0, 8192, 1024), 8192, 0, FFTWindow.WINDOW_RECTANGULAR, type);

            // With A = 2, A²/2 is also 2, so Linear and AutoPower agree. PSD divides by the 8 Hz
            // line width, which gives 0.25.
            Assert.Equal(expected, frame.Data[125], 3);
        }

        [Fact]
        public void ValuesBetweenLinesAreInterpolated()
        {
            var frame = new FFTFrame(new[] { 0.0, 10.0, 20.0 }, 100, 50, 0, 1, SpectrumType.Linear);

            // 162.5 Hz lies a quarter of the way from the 150 Hz line (10) to the 200 Hz line
            // (20), so interpolation gives 12.5. With the fourth argument true, the value of the
            // line below, 10, comes back. Below 100 Hz no value exists and NaN is returned. Above
            // 200 Hz the bin index is -1.
            Assert.True(frame.GetValueAtFrequency(162.5, out double value, false, false));
            Assert.Equal(12.5, value);
            Assert.True(frame.GetValueAtFrequency(162.5, out value, false, true));
            Assert.Equal(10.0, value);
            Assert.False(frame.GetValueAtFrequency(99, out value, false, false));
            Assert.True(double.IsNaN(value));
            Assert.Equal(-1, frame.GetBinIndexAtFrequency(201, out _, false));
        }

        [Fact]
        public void FrameLengthMustBeAPowerOfTwo()
        {
            // Six is not a power of two, so the transform throws.
            Assert.Throws<ArgumentException>(() => FFT.FFT.Transform(new double[6], new double[6]));
        }
    }
}
