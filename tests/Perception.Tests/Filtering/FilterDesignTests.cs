/*
 * Designs PerFilter objects through GenerateCoefficients and checks them by evaluating their
 * transfer functions directly. Magnitude computes |H| on the unit circle from coefficient arrays,
 * and Design builds a filter from type, shape, order and corners; PerFilterTests reuses both. The
 * main theory checks pass-band gain, corner magnitude, root counts and root placement. It also
 * checks that multiplying the magnitudes of the biquad cascade reproduces the whole polynomial.
 * Other tests cover the band-stop notch, designs that must throw ArgumentOutOfRangeException, and
 * ConfigFilter copying an IIRFilter design.
 */
using System;
using System.Linq;
using Perception.Filtering;
using Perception.MathSupport;
using Xunit;

namespace Perception.Tests.Filtering
{
    public class FilterDesignTests
    {
        private const double Fs = 20000;

        /// <summary>
        /// |H| at f of numerator b / denominator a, both in powers of z^-1, the numerator divided by gain.
        /// </summary>
        internal static double Magnitude(double[] b, double[] a, double gain, double f)
        {
            // This is z^-1 on the unit circle at frequency f; at fs/4, which is 5000 Hz here, it
            // is -j.
            Complex zInv = Complex.Expj(-2 * Math.PI * f / Fs);
            Complex num = new Complex(0), den = new Complex(0), power = new Complex(1);
            // power holds z^-k. The loop runs to the longer array so numerator and denominator of
            // unequal length work, with missing terms counting as 0.
            for (int k = 0; k < Math.Max(b.Length, a.Length); k++)
            {
                if (k < b.Length) num = num + new Complex(b[k]) * power;
                if (k < a.Length) den = den + new Complex(a[k]) * power;
                power = power * zInv;
            }
            // Dividing by gain makes a frequency read exactly 1 when gain equals the raw response
            // there.
            return Complex.Hypot(num / den) / gain;
        }

        internal static PerFilter Design(perFilterType type, perFilterShape shape, int order, double low, double high, bool phaseless = false)
        {
            // The ripple of 1 matters only to Chebyshev designs. The low corner goes in
            // CutOffFrequency and the high one in CutOffUpperFrequency.
            var filter = new PerFilter
            {
                Filtertype = type, FiterShape = shape, FilterOrder = order, SamplingFrequency = Fs,
                CutOffFrequency = low, CutOffUpperFrequency = high, Ripple = 1, Phaseless = phaseless
            };
            // Fills the coefficients, the gain, the z-domain roots and the biquad cascade that the
            // tests read.
            filter.GenerateCoefficients();
            return filter;
        }

        [Theory]
        // shape, order, corners, a frequency the shape passes (gain 1), a corner frequency and |H| there
        [InlineData(perFilterType.Butterworth, perFilterShape.LowPass, 2, 1000, 3000, 0, 1000, 0.70710678)]
        [InlineData(perFilterType.Butterworth, perFilterShape.HighPass, 3, 1000, 3000, 10000, 1000, 0.70710678)]
        [InlineData(perFilterType.Butterworth, perFilterShape.BandPass, 2, 500, 2000, 1000.0001, 2000, 0.70710678)]
        [InlineData(perFilterType.Butterworth, perFilterShape.BandStop, 3, 500, 2000, 0, 500, 0.70710678)]
        [InlineData(perFilterType.Chebyshev_I, perFilterShape.LowPass, 3, 1000, 3000, 0, 1000, 0.89125094)]
        public void GenerateCoefficientsDesignsTheFilterAndItsBiquads(perFilterType type, perFilterShape shape, int order,
            double low, double high, double passFrequency, double cornerFrequency, double cornerMagnitude)
        {
            // For band pass the row's pass frequency is replaced below. With 500 and 2000 Hz the
            // tangent formula gives about 1009.5 Hz rather than the geometric mean of 1000 Hz.
            PerFilter filter = Design(type, shape, order, low, high);

            // Band pass: the centre of the band lies at tan(pi f0/fs)^2 = tan(pi f1/fs) tan(pi f2/fs).
            if (shape == perFilterShape.BandPass)
                passFrequency = Fs / Math.PI * Math.Atan(Math.Sqrt(Math.Tan(Math.PI * low / Fs) * Math.Tan(Math.PI * high / Fs)));

            // The pass frequency is 0 for low pass and band stop, Nyquist for high pass, and the
            // band centre for band pass.
            Assert.Equal(1.0, Magnitude(filter.Zeros, filter.Poles, filter.Gain, passFrequency), 6);
            Assert.Equal(cornerMagnitude, Magnitude(filter.Zeros, filter.Poles, filter.Gain, cornerFrequency), 6);
            // The leading denominator term is normalized to 1.
            Assert.Equal(1.0, filter.Poles[0], 12);

            // Band shapes double the pole count: an order-3 band stop has 6 poles.
            int nrPoles = shape == perFilterShape.LowPass || shape == perFilterShape.HighPass ? order : 2 * order;
            // NumberOfPoles counts coefficients, which is one more than the number of roots.
            Assert.Equal(nrPoles + 1, filter.NumberOfPoles);
            Assert.Equal(nrPoles, filter.Poles_Z_Domain.Length);
            // Every z-domain pole lies strictly inside the unit circle, and every zero lies on it.
            Assert.All(filter.Poles_Z_Domain, p => Assert.True(Complex.Hypot(p) < 1.0));
            Assert.Equal(nrPoles, filter.Zeros_Z_Domain.Length);
            Assert.All(filter.Zeros_Z_Domain, z => Assert.Equal(1.0, Complex.Hypot(z), 9));
            Assert.Equal(low, filter.CutOffFrequency);
            Assert.Equal(order, filter.FilterOrder);

            // The biquad cascade holds the same filter.
            Assert.Equal((nrPoles + 1) / 2, filter.Biquads.Count);
            foreach (double f in new[] { 300.0, cornerFrequency, 4000.0 })
            {
                // Each biquad's magnitude is divided by its own gain. The product is checked
                // below, at and above the corner, against the whole filter to 6 decimals.
                double cascade = filter.Biquads.Aggregate(1.0, (m, q) => m * Magnitude(q.Zeros, q.Poles, q.Gain, f));
                Assert.Equal(Magnitude(filter.Zeros, filter.Poles, filter.Gain, f), cascade, 6);
            }
        }

        [Fact]
        public void BandStopRejectsItsCentre()
        {
            PerFilter filter = Design(perFilterType.Butterworth, perFilterShape.BandStop, 2, 500, 2000);
            // The band centre comes from the same tangent formula, about 1009.5 Hz for 500 and
            // 2000 Hz.
            double centre = Fs / Math.PI * Math.Atan(Math.Sqrt(Math.Tan(Math.PI * 500 / Fs) * Math.Tan(Math.PI * 2000 / Fs)));

            // The notch reaches zero at the centre, while Nyquist passes at 1.
            Assert.Equal(0.0, Magnitude(filter.Zeros, filter.Poles, filter.Gain, centre), 6);
            Assert.Equal(1.0, Magnitude(filter.Zeros, filter.Poles, filter.Gain, Fs / 2), 6);
        }

        [Theory]
        [InlineData(perFilterType.Butterworth, perFilterShape.LowPass, 2, 100, 10000)]   // corner at Nyquist
        [InlineData(perFilterType.Butterworth, perFilterShape.HighPass, 2, 0, 400)]      // corner at 0
        [InlineData(perFilterType.Butterworth, perFilterShape.BandPass, 2, 400, 400)]    // no band
        [InlineData(perFilterType.Butterworth, perFilterShape.LowPass, 0, 100, 1000)]    // no order
        public void GenerateCoefficientsRefusesAnImpossibleDesign(perFilterType type, perFilterShape shape, int order, double low, double high)
        {
            var filter = new PerFilter { Filtertype = type, FiterShape = shape, FilterOrder = order, SamplingFrequency = Fs, CutOffFrequency = low, CutOffUpperFrequency = high };
            // For a low pass the single corner is CutOffFrequency, so it is moved onto the row's
            // high value; 10000 Hz is Nyquist at this rate.
            if (shape == perFilterShape.LowPass) filter.CutOffFrequency = high;

            Assert.Throws<ArgumentOutOfRangeException>(() => filter.GenerateCoefficients());
        }

        [Fact]
        public void ChebyshevNeedsARipple()
        {
            // Only type and ripple are set, and the test expects the exception with ripple 0.
            var filter = new PerFilter { Filtertype = perFilterType.Chebyshev_I, Ripple = 0 };

            Assert.Throws<ArgumentOutOfRangeException>(() => filter.GenerateCoefficients());
        }

        [Fact]
        public void ConfigFilterCopiesADesignedFilterAndReplacesTheBiquads()
        {
            var iir = new IIRFilter();
            // An order-2 band-pass IIRFilter for 500 to 2000 Hz at the same rate.
            iir.SetFilterParameter(new DigitalFilter { Shape = perFilterShape.BandPass, nOrder = 2, dLowFreq = 500, dHighFreq = 2000 }, Fs);
            iir.GenerateCoef(false);
            // A different design is built first, so every checked property must be overwritten by
            // ConfigFilter.
            PerFilter filter = Design(perFilterType.Butterworth, perFilterShape.LowPass, 4, 200, 400);

            filter.ConfigFilter(iir);

            Assert.Equal(perFilterShape.BandPass, filter.FiterShape);
            Assert.Equal(500, filter.CutOffFrequency);
            Assert.Equal(2000, filter.CutOffUpperFrequency);
            Assert.Equal(iir.Zeros, filter.Zeros);
            Assert.Equal(iir.Poles, filter.Poles);
            Assert.Equal(iir.Poles_Z_Domain, filter.Poles_Z_Domain);
            // The biquads from the earlier low-pass design are dropped, and the list stays empty
            // rather than being rebuilt from the copied roots.
            Assert.Empty(filter.Biquads);
        }
    }
}
