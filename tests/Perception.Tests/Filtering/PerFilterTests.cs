/*
 * Exercises PerFilter end to end. It covers in-place filtering with the whole polynomial and with
 * the biquad cascade, zero-phase filtering, and block filtering with carried state. It also covers
 * loading coefficients from a text file, the log-spaced frequency and phase response, and the
 * impulse and step responses. Filters come from FilterDesignTests.Design or ReadCoefficients, test
 * signals are sampled at Fs by Signal, and files are written by WriteFile to the temp folder under
 * fresh GUID names.
 */
using System;
using System.IO;
using System.Linq;
using Perception.Filtering;
using Xunit;

namespace Perception.Tests.Filtering
{
    public class PerFilterTests
    {
        private const double Fs = 20000;

        /// <summary>
        /// Sample i is taken at time i / Fs.
        /// </summary>
        private static double[] Signal(int length, Func<double, double> atTime)
        {
            return Enumerable.Range(0, length).Select(i => atTime(i / Fs)).ToArray();
        }

        private static double Tone(double t, double f) => Math.Sin(2 * Math.PI * f * t);

        /// <summary>
        /// Returns the index of the first maximum.
        /// </summary>
        private static int PeakIndex(double[] values) => Array.IndexOf(values, values.Max());

        [Fact]
        public void FilterDataRemovesTheStopBandWithThePolynomialAndTheBiquadCascadeAlike()
        {
            PerFilter filter = FilterDesignTests.Design(perFilterType.Butterworth, perFilterShape.LowPass, 4, 200, 400);
            // 0.3 s of a 50 Hz unit tone plus a 5000 Hz one; the 200 Hz low-pass corner sits
            // between them.
            double[] whole = Signal(6000, t => Tone(t, 50) + Tone(t, 5000));
            double[] cascade = (double[])whole.Clone();

            filter.FilterData(whole);
            // The two calls differ only in the second argument. Their outputs must agree to 6
            // decimals once past the start-up part.
            filter.FilterData(cascade, true);

            double[] tail = whole.Skip(4000).ToArray();
            // Measured after sample 4000, past the start-up transient.
            Assert.Equal(1.0, tail.Max(), 2);   // the 50 Hz tone passes, the 5000 Hz one is gone
            for (int i = 4000; i < whole.Length; i++)
                Assert.Equal(whole[i], cascade[i], 6);
        }

        [Fact]
        public void PhaselessFilteringRunsAHalfOrderFilterBothWaysAndKeepsThePulseInPlace()
        {
            // A Gaussian pulse peaking at sample 1000, with a width of 40 samples.
            Func<double, double> pulse = t => Math.Exp(-Math.Pow((t * Fs - 1000) / 40, 2));
            PerFilter phaseless = FilterDesignTests.Design(perFilterType.Butterworth, perFilterShape.LowPass, 4, 500, 1000, phaseless: true);
            PerFilter plain = FilterDesignTests.Design(perFilterType.Butterworth, perFilterShape.LowPass, 4, 500, 1000);
            double[] zeroPhase = Signal(2000, pulse);
            double[] delayed = Signal(2000, pulse);

            phaseless.FilterData(zeroPhase);
            plain.FilterData(delayed);

            // The order-4 phaseless design keeps two z-domain poles and is run both ways. Its peak
            // stays at sample 1000, while the one-way filter delays it by more than 10 samples.
            Assert.Equal(2, phaseless.Poles_Z_Domain.Length);
            Assert.Equal(1000, PeakIndex(zeroPhase));
            Assert.True(PeakIndex(delayed) > 1010);
        }

        [Fact]
        public void FilterDataWithKernelStateFiltersBlockByBlockAndLeavesShortBlocksAlone()
        {
            PerFilter filter = FilterDesignTests.Design(perFilterType.Butterworth, perFilterShape.LowPass, 4, 200, 400);
            // Filter memory carried from one call to the next. Its five entries match the five
            // denominator coefficients of an order-4 low pass.
            double[] kernelState = new double[5];
            double[] signal = Signal(2000, t => 2 + Tone(t, 5000));

            // Four blocks of 500 samples. In each block, from sample 300 on, the 5000 Hz tone is
            // gone and the DC level of 2 remains to 3 decimals.
            for (int start = 0; start < signal.Length; start += 500)
            {
                double[] block = signal.Skip(start).Take(500).ToArray();
                filter.FilterDataWithKernelState(kernelState, block);
                Assert.All(block.Skip(300), y => Assert.Equal(2.0, y, 3));
            }

            double[] shortBlock = { 1, 2, 3, 4, 5, 6, 7, 8, 9 };
            // With the last argument false, a nine-sample block comes back untouched.
            filter.FilterDataWithKernelState(kernelState, shortBlock, false);
            Assert.Equal(new double[] { 1, 2, 3, 4, 5, 6, 7, 8, 9 }, shortBlock);
        }

        [Fact]
        public void ReadCoefficientsLoadsAFilterThatFiltersAsTheDesignedOne()
        {
            // The file holds a name line, a Gain= line and an Order= line, then the numerator
            // oldest term first. Next comes a line with the pole order, then the negated
            // denominator, also oldest term first. For this order-2 high pass that is b2, b1, b0,
            // then 2, then -a2, -a1, -a0.
            PerFilter designed = FilterDesignTests.Design(perFilterType.Butterworth, perFilterShape.HighPass, 2, 300, 600);
            // Numerator and denominator are written from the oldest term on, the denominator negated.
            string[] lines = new[] { "Filter", "Gain=" + designed.Gain.ToString("R"), "Order=2" }
                .Concat(designed.Zeros.Reverse().Select(v => v.ToString("R")))
                .Concat(new[] { "2" })
                .Concat(designed.Poles.Reverse().Select(v => (-v).ToString("R"))).ToArray();
            string path = WriteFile(lines);
            // Set beforehand, so the order check shows that the file's order replaces it.
            var loaded = new PerFilter { FilterOrder = 7 };

            // The "R" format round-trips each double, so the outputs below are compared exactly.
            Assert.True(loaded.ReadCoefficients(path));

            Assert.Equal(2, loaded.FilterOrder);
            // NumberOfPoles is the order plus 1.
            Assert.Equal(3, loaded.NumberOfPoles);
            // DC, 40 Hz and 3000 Hz fed through a 300 Hz high pass.
            double[] expected = Signal(1000, t => 1 + Tone(t, 40) + Tone(t, 3000));
            double[] actual = (double[])expected.Clone();
            designed.FilterData(expected);
            loaded.FilterData(actual);
            Assert.Equal(expected, actual);
        }

        [Theory]
        [InlineData(null, false)]                                                   // no file
        [InlineData("x|1|0|1", false)]                                              // order 0
        [InlineData("x|1|1|0.5|oops", false)]                                       // not a number
        [InlineData("x|1|1|0.5|0.5|-1", false)]                                     // negative pole order
        [InlineData("x|1|1|0.5|0.5", true)]                                         // no pole order: a pure FIR filter
        public void ReadCoefficientsAcceptsOnlyACompleteFile(string content, bool accepted)
        {
            // A null row points at a fresh temp path where no file is written; other rows are
            // split on '|' into lines.
            string path = content == null ? Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt") : WriteFile(content.Split('|'));
            var filter = new PerFilter();

            Assert.Equal(accepted, filter.ReadCoefficients(path));
            if (accepted)
                Assert.Equal(new double[] { 0, 0 }, filter.Poles);
        }

        [Fact]
        public void AFileWithMorePolesThanZerosFilters()
        {
            // y = 0.5 x[n] + 0.5 x[n-1] + 0.5 y[n-1] - 0.25 y[n-2]: a constant 1 settles at 1 / 0.75.
            string path = WriteFile(new[] { "Filter", "Gain=1", "Order=1", "0.5", "0.5", "2", "-0.25", "0.5", "-1" });
            var filter = new PerFilter();
            Assert.True(filter.ReadCoefficients(path));
            // The denominator entries -0.25, 0.5, -1, negated and read oldest first, give a2 =
            // 0.25, a1 = -0.5 and a0 = 1. Both poles then have magnitude 0.5, so 200 samples leave
            // the output settled.
            double[] samples = Enumerable.Repeat(1.0, 200).ToArray();

            filter.FilterData(samples);

            Assert.Equal(4.0 / 3.0, samples.Last(), 6);
        }

        private static string WriteFile(string[] lines)
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
            File.WriteAllLines(path, lines);
            return path;
        }

        [Fact]
        public void FrequencyAndPhaseResponseOnTheLogGrid()
        {
            PerFilter filter = FilterDesignTests.Design(perFilterType.Butterworth, perFilterShape.LowPass, 2, 1000, 2000);
            PerFilter phaseless = FilterDesignTests.Design(perFilterType.Butterworth, perFilterShape.LowPass, 4, 1000, 2000, phaseless: true);

            // freq, magnitude and phase share one index.
            Assert.True(filter.CalcFreqAndPhaseResponse(out double[] freq, out double[] magnitude, out double[] phase));
            phaseless.CalcFreqAndPhaseResponse(out _, out double[] squared, out double[] noPhase);

            // 20 steps a decade from 1 Hz; the point on Nyquist (10 kHz) moves down by fs/1000.
            Assert.Equal(81, freq.Length);
            // freq[k] = 10^(k/20), so k = 60 gives 1000 Hz. k = 80 would give 10000 Hz, which is
            // moved down by 20000 / 1000 = 20 to 9980 Hz.
            Assert.Equal(1.0, freq[0]);
            Assert.Equal(1000.0, freq[60], 6);
            Assert.Equal(9980.0, freq[80]);
            // At the 1000 Hz corner the magnitude is 1/sqrt(2).
            Assert.Equal(0.70710678, magnitude[60], 6);
            Assert.Equal(-0.25, phase[60], 6);          // a second-order low-pass lags a quarter cycle at its corner
            // The phaseless order-4 design reads 0.5 at the corner, the square of 1/sqrt(2), and
            // reports zero phase at every grid point.
            Assert.Equal(0.5, squared[60], 6);
            Assert.All(noPhase, p => Assert.Equal(0.0, p));
        }

        [Fact]
        public void ChebyshevResponseIsReferredToItsPassBandEdge()
        {
            PerFilter lowPass = FilterDesignTests.Design(perFilterType.Chebyshev_I, perFilterShape.LowPass, 2, 1000, 2000);
            PerFilter highPass = FilterDesignTests.Design(perFilterType.Chebyshev_I, perFilterShape.HighPass, 2, 1000, 2000);

            lowPass.CalcFreqAndPhaseResponse(out _, out double[] lowMagnitude, out _);
            highPass.CalcFreqAndPhaseResponse(out _, out double[] highMagnitude, out _);

            // An even order Chebyshev filter sits at the bottom of its 1 dB ripple at DC and at Nyquist.
            Assert.Equal(1.0, lowMagnitude[0]);
            // The peak 1.12201845 is 10^(1/20), 1 dB above the value of 1 at the first grid point.
            Assert.Equal(1.12201845, lowMagnitude.Max(), 4);
            // The high pass reads exactly 1 at the last grid point, 9980 Hz.
            Assert.Equal(1.0, highMagnitude[highMagnitude.Length - 1]);
        }

        [Fact]
        public void ImpulseAndStepResponsesAreScaledToTheirPeak()
        {
            PerFilter filter = FilterDesignTests.Design(perFilterType.Butterworth, perFilterShape.LowPass, 2, 1000, 2000);
            double[] impulse = new double[201];
            double[] step = new double[201];

            // The last argument selects the step response; index 200 is read as the settled end.
            filter.ComputeImpulseStepResponse(impulse, 200, false);
            filter.ComputeImpulseStepResponse(step, 200, true);

            // The impulse is scaled so its largest magnitude is 1, and by index 200 it has died
            // away to 0.
            Assert.Equal(1.0, impulse.Max(v => Math.Abs(v)));
            Assert.Equal(0.0, impulse[200], 4);
            // A second-order Butterworth filter overshoots its final step value by about 4.3 %.
            Assert.Equal(1.0, step.Max());
            // The step is scaled so its peak is 1, so with a 4.3 % overshoot the settled value is
            // 1 / 1.043.
            Assert.Equal(1 / 1.043, step[200], 2);
        }
    }
}
