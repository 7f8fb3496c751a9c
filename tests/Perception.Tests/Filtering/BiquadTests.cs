/*
 * Checks the biquad building blocks against values worked out by hand. One theory converts
 * s-domain low-pass sections of order 0 to 2 into z-domain coefficients with prewarping, then
 * measures how much of a tone at the corner survives FilterData. Another expands Biquad objects,
 * built from poles and optional zeros, into b and a terms and a gain. The remaining tests pin down
 * FilterData on very short input and the helpers FindComplexConjugatePairs, CompareDouble and
 * GetOrder.
 */
using System;
using System.Linq;
using Perception.Filtering;
using Perception.MathSupport;
using Xunit;

namespace Perception.Tests.Filtering
{
    public class BiquadTests
    {
        /// <summary>
        /// Sampling rate in Hz; the 1 kHz tone below gets 20 samples per period.
        /// </summary>
        private const double Fs = 20000;

        [Theory]
        [InlineData(0)]
        [InlineData(1)]
        [InlineData(2)]
        public void FilterBiquadFiltersWithTheCoefficientsOfItsOrder(int order)
        {
            const double fc = 1000;
            // The corner as an angular frequency in rad/s, so the order-2 section reads 1 / (1 +
            // sqrt(2) s/wc + (s/wc)^2).
            double wc = 2 * Math.PI * fc;
            // s-domain Butterworth low-pass sections with the corner at fc
            var sDomain = order == 2 ? new FilterCoeffs { b0 = 1, a0 = 1, a1 = Math.Sqrt(2) / wc, a2 = 1 / (wc * wc) }
                        : order == 1 ? new FilterCoeffs { b0 = 1, a0 = 1, a1 = 1 / wc }
                        : new FilterCoeffs { b0 = 2.5, a0 = 1 };
            var section = new FilterBiquad();
            // Nothing else gives section coefficients before FilterData, so the expected output
            // depends on ConvertCoefficients loading the z-domain result into the section as well
            // as returning it.
            FilterCoeffs zDomain = section.ConvertCoefficients(sDomain, FilterBiquadHelper.GetWarpingFactor(Fs, fc));
            // 4000 samples are 200 periods of a unit sine at fc.
            double[] samples = Enumerable.Range(0, 4000).Select(i => Math.Sin(2 * Math.PI * fc * i / Fs)).ToArray();

            section.FilterData(samples);

            // The order is read back twice: once stored on the converted coefficients, and once by
            // GetOrder from their terms.
            Assert.Equal(order, zDomain.order);
            Assert.Equal(order, FilterBiquadHelper.GetOrder(zDomain));
            // Prewarping puts the corner exactly at fc: the tone comes out at 1/sqrt(2) (order 0: times b0).
            double rms = Math.Sqrt(samples.Skip(2000).Average(v => v * v));
            // The first 2000 samples are skipped so the start-up transient is gone. A sine of
            // amplitude A has RMS A/sqrt(2), so rms times sqrt(2) recovers the amplitude, which is
            // compared to 4 decimals.
            Assert.Equal(order == 0 ? 2.5 : 0.70710678, rms * Math.Sqrt(2), 4);
        }

        [Fact]
        public void FilterBiquadLeavesFewerThanFourSamplesAlone()
        {
            var section = new FilterBiquad();
            // With a section set from biquad0(3.0, 0), three samples come back unchanged, so
            // FilterData needs at least four samples before it touches the data.
            section.SetZCoefficients(FilterBiquadHelper.biquad0(3.0, 0));
            double[] samples = { 1, 2, 3 };

            section.FilterData(samples);

            Assert.Equal(new double[] { 1, 2, 3 }, samples);
        }

        /// <summary>
        /// Each row holds a section, the expected b0..b2, the expected a0..a2 and the expected
        /// Gain. Worked for the first row: poles 0.5 ± 0.3j give a = 1, -(0.5 + 0.5), 0.5² + 0.3² =
        /// 1, -1, 0.34, and two zeros at -1 give b = 1, 2, 1. At DC z^-1 = 1, so the gain is 4 /
        /// 0.34. For the band-pass row z^-1 = -j at fs/4, so b sums to 1 - (-1) = 2 and a to 1 -
        /// 0.25 = 0.75.
        /// </summary>
        public static TheoryData<Biquad, double[], double[], double> Sections => new TheoryData<Biquad, double[], double[], double>
        {
            // pair of poles, low-pass: zeros at -1, gain at DC
            { new Biquad(new[] { new Complex(0.5, 0.3), new Complex(0.5, -0.3) }, perFilterType.Butterworth, perFilterShape.LowPass, 2),
              new[] { 1.0, 2, 1 }, new[] { 1.0, -1, 0.34 }, 4 / 0.34 },
            // one real pole, high-pass: zero at +1, gain at Nyquist, the missing third terms read 0
            { new Biquad(new Complex(0.6), perFilterType.Butterworth, perFilterShape.HighPass),
              new[] { 1.0, -1, 0 }, new[] { 1.0, -0.6, 0 }, 2 / 1.6 },
            // band-pass: zeros at +1 and -1, gain at the centre (a quarter of the sampling rate here)
            { new Biquad(new[] { new Complex(0, 0.5), new Complex(0, -0.5) }, perFilterType.Butterworth, perFilterShape.BandPass, 2),
              new[] { 1.0, 0, -1 }, new[] { 1.0, 0, 0.25 }, 2 / 0.75 },
            // band-stop with its zeros given: gain sqrt(|H(DC) H(Nyquist)|)
            { new Biquad(new[] { new Complex(0, 0.5), new Complex(0, -0.5) }, new[] { new Complex(0, 1), new Complex(0, -1) },
                  perFilterType.Butterworth, perFilterShape.BandStop, 2),
              new[] { 1.0, 0, 1 }, new[] { 1.0, 0, 0.25 }, 2 / 1.25 },
            // band-stop without zeros: both stay at 0
            { new Biquad(new[] { new Complex(0, 0.5), new Complex(0, -0.5) }, perFilterType.Butterworth, perFilterShape.BandStop, 2),
              new[] { 1.0, 0, 0 }, new[] { 1.0, 0, 0.25 }, 1 / 1.25 },
        };

        [Theory]
        [MemberData(nameof(Sections))]
        public void CalcCoefficientsExpandsTheSection(Biquad section, double[] b, double[] a, double gain)
        {
            // Every row runs after SetAlpha(0.25, 0.25), while the expected rows are worked from
            // the poles and zeros alone.
            section.SetAlpha(0.25, 0.25);

            section.CalcCoefficients();

            // The terms come from complex products and carry rounding, so they are compared with
            // an absolute tolerance of 1e-12.
            Assert.Equal(b, new[] { section.b0, section.b1, section.b2 }, new Tolerance());
            Assert.Equal(a, new[] { section.a0, section.a1, section.a2 }, new Tolerance());
            Assert.Equal(gain, section.Gain, 9);
        }

        private class Tolerance : System.Collections.Generic.IEqualityComparer<double>
        {
            public bool Equals(double x, double y) => Math.Abs(x - y) < 1e-12;
            /// <summary>
            /// The constant hash puts all values in one bucket, so every comparison falls through
            /// to Equals.
            /// </summary>
            public int GetHashCode(double obj) => 0;
        }

        [Fact]
        public void FindComplexConjugatePairsSplitsPairsFromTheRest()
        {
            var c = new Complex(0.4, 0.2);
            // The input holds c, a real value, the conjugate of c, a complex value with no
            // conjugate, and a second copy of that conjugate.
            var values = new[] { c, new Complex(0.2), new Complex(0.4, -0.2), new Complex(0.3, 0.1), new Complex(0.4, -0.2) };

            var (pairs, reals) = FilterBiquadHelper.FindComplexConjugatePairs(values);

            // Each conjugate is used once: c pairs with the first 0.4 - 0.2j. The unmatched
            // complex value and the spare conjugate land among the reals with the real value, in
            // input order.
            Assert.Equal(new[] { c, values[2] }, Assert.Single(pairs));
            Assert.Equal(new[] { values[1], values[3], values[4] }, reals);
        }

        [Theory]
        [InlineData(100, 100.00005, 0.0001, true)]
        [InlineData(100, 100.001, 0.0001, false)]
        [InlineData(0, 0, 0.0001, true)]
        [InlineData(double.NaN, double.NaN, 0.0001, true)]
        [InlineData(double.NaN, 1, 0.0001, false)]
        public void CompareDoubleToleranceIsAPercentOfTheLargerValue(double a, double b, double tolerance, bool equal)
        {
            // With tolerance 0.0001 the allowed gap is 0.0001 percent of 100.00005, about 0.0001,
            // so a gap of 0.00005 passes and a gap of 0.001 fails. Two zeros match, two NaNs count
            // as equal, and NaN against 1 does not.
            Assert.Equal(equal, FilterBiquadHelper.CompareDouble(a, b, tolerance));
        }

        [Theory]
        [InlineData(0.0, 0.0, 0.0, 0)]
        [InlineData(0.0, 0.5, 0.0, 1)]
        [InlineData(0.0, 0.0, 0.5, 2)]
        public void GetOrderIsTheHighestNonZeroTerm(double a1, double b1, double b2, int order)
        {
            // The order is the highest power with a nonzero term, in the numerator or the
            // denominator: b1 alone gives 1 and b2 gives 2.
            Assert.Equal(order, FilterBiquadHelper.GetOrder(new FilterCoeffs { a0 = 1, b0 = 1, a1 = a1, b1 = b1, b2 = b2 }));
        }
    }
}
