using System;
using System.Collections.Generic;
using Perception.MathSupport;

namespace Perception.Filtering
{
    /// <summary>
    /// Designs an IIR filter. The analog low-pass prototype (Butterworth or Chebyshev I, unit corner) is
    /// placed in the s-plane, moved to the wanted shape at the prewarped corner frequencies and mapped to the
    /// z-plane by the bilinear transform z = (2 + s) / (2 - s), the sampling frequency taken as 1.
    /// Zeros[k] multiplies x[n-k] and Poles[k] multiplies y[n-k] (Poles[0] = 1); the numerator is divided by
    /// Gain, the magnitude at the frequency the shape passes, so the pass band has unit gain.
    /// </summary>
    public class IIRFilter
    {
        // An imaginary part this small beside the magnitude is rounding noise: the root lies on the real axis.
        private const double RealAxisTolerance = 1e-12;

        private DigitalFilter _digitalFilterData = new DigitalFilter();
        private double _rawAlpha1;
        private double _rawAlpha2;

        private double[] _zeros;
        private double[] _poles;
        private double _gain;
        private Complex[] _zerosZPlane;
        private Complex[] _polesZPlane;
        private List<Biquad> _biquads = new List<Biquad>();

        public DigitalFilter DigitalFilterData => _digitalFilterData;
        public double[] Zeros => _zeros;
        public double[] Poles => _poles;
        public double Gain => _gain;
        public Complex[] Zeros_Z_Domain => _zerosZPlane;
        public Complex[] Poles_Z_Domain => _polesZPlane;
        public List<Biquad> Biquads => _biquads;

        /// <summary>
        /// Takes the specification and the sampling frequency. A low-pass filter has its corner in
        /// dHighFreq, a high-pass filter in dLowFreq; both corners are then set to it.
        /// </summary>
        public void SetFilterParameter(DigitalFilter filterData, double samplingFrequency)
        {
            if (filterData.Shape == perFilterShape.LowPass)
                filterData.dLowFreq = filterData.dHighFreq;
            else if (filterData.Shape == perFilterShape.HighPass)
                filterData.dHighFreq = filterData.dLowFreq;
            filterData.dFs = samplingFrequency;

            bool bandShape = filterData.Shape == perFilterShape.BandPass || filterData.Shape == perFilterShape.BandStop;
            if (filterData.nOrder < 1)
                throw new ArgumentOutOfRangeException(nameof(filterData), "The filter order must be at least 1.");
            if (!(filterData.dLowFreq > 0 && filterData.dHighFreq < samplingFrequency / 2 &&
                  (!bandShape || filterData.dLowFreq < filterData.dHighFreq)))
                throw new ArgumentOutOfRangeException(nameof(filterData),
                    "The corner frequencies must lie between 0 and half the sampling frequency, the lower one first.");
            if (filterData.FilterType == perFilterType.Chebyshev_I && !(Math.Abs(filterData.dRp) > 0))
                throw new ArgumentOutOfRangeException(nameof(filterData), "A Chebyshev filter needs a pass band ripple.");

            _digitalFilterData = filterData;
            _rawAlpha1 = filterData.dLowFreq / samplingFrequency;
            _rawAlpha2 = filterData.dHighFreq / samplingFrequency;
        }

        /// <summary>
        /// Designs the filter: z-plane poles and zeros, coefficients and gain, and, when createBiquads is
        /// set, the cascade of second-order sections holding the same poles and zeros.
        /// </summary>
        public void GenerateCoef(bool createBiquads)
        {
            List<Complex> sPoles = PrototypePoles();
            List<Complex> sZeros = ShapeSPlane(sPoles);

            _polesZPlane = BilinearTransform(sPoles, sPoles.Count);
            // Zeros at infinity in the s-plane land on z = -1.
            _zerosZPlane = BilinearTransform(sZeros, sPoles.Count);

            Expandpoly(_zerosZPlane, _polesZPlane, _rawAlpha1, _rawAlpha2, out _zeros, out _poles,
                out Complex dcGain, out Complex fcGain, out Complex hfGain);

            switch (_digitalFilterData.Shape)
            {
                case perFilterShape.LowPass:
                    _gain = Complex.Hypot(dcGain);
                    break;
                case perFilterShape.HighPass:
                    _gain = Complex.Hypot(hfGain);
                    break;
                case perFilterShape.BandPass:
                    _gain = Complex.Hypot(fcGain);
                    break;
                default:
                    _gain = Complex.Hypot(Csqrt(dcGain * hfGain));
                    break;
            }

            _biquads.Clear();
            if (createBiquads)
            {
                CreateBiquads();
            }
        }

        /// <summary>
        /// Multiplies out the z-plane zeros and poles into numerator and denominator coefficients in
        /// powers of z^-1 (the first term belongs to the newest sample; the denominator's first term is 1),
        /// and returns the response at DC, at the centre of the band between the two corners (raw, not
        /// prewarped, corner frequencies relative to the sampling frequency) and at half the sampling frequency.
        /// </summary>
        public static void Expandpoly(Complex[] zeros, Complex[] poles, double rawAlpha1, double rawAlpha2,
            out double[] zeroCoeffs, out double[] poleCoeffs, out Complex dcGain, out Complex fcGain, out Complex hfGain)
        {
            Complex[] top = Expand(zeros);
            Complex[] bottom = Expand(poles);

            // The centre is the geometric mean of the prewarped corners, mapped back onto the unit circle.
            double theta = 2.0 * Math.Atan(Math.Sqrt(Math.Tan(Math.PI * rawAlpha1) * Math.Tan(Math.PI * rawAlpha2)));

            dcGain = Complex.Evaluate(top, top.Length, bottom, bottom.Length, new Complex(1.0));
            fcGain = Complex.Evaluate(top, top.Length, bottom, bottom.Length, Complex.Expj(theta));
            hfGain = Complex.Evaluate(top, top.Length, bottom, bottom.Length, new Complex(-1.0));

            double lead = bottom[bottom.Length - 1].Re;
            zeroCoeffs = new double[top.Length];
            poleCoeffs = new double[bottom.Length];
            for (int k = 0; k < top.Length; k++)
            {
                zeroCoeffs[k] = top[top.Length - 1 - k].Re / lead;
            }
            for (int k = 0; k < bottom.Length; k++)
            {
                poleCoeffs[k] = bottom[bottom.Length - 1 - k].Re / lead;
            }
        }

        /// <summary>
        /// Principal square root.
        /// </summary>
        public static Complex Csqrt(Complex x)
        {
            double r = Complex.Hypot(x);
            // r >= |Re| in exact arithmetic; rounding may leave a tiny negative, which is 0.
            double re = Math.Sqrt(Math.Max(0.0, 0.5 * (r + x.Re)));
            double im = Math.Sqrt(Math.Max(0.0, 0.5 * (r - x.Re)));
            return new Complex(re, x.Im < 0.0 ? -im : im);
        }

        /// <summary>
        /// Left half-plane poles of the low-pass prototype with its corner at 1 rad/s.
        /// </summary>
        private List<Complex> PrototypePoles()
        {
            int order = _digitalFilterData.nOrder;
            List<Complex> poles = new List<Complex>();
            for (int i = 0; i < 2 * order; i++)
            {
                double theta = (order % 2 == 1) ? i * Math.PI / order : (i + 0.5) * Math.PI / order;
                Complex pole = Complex.Expj(theta);
                if (pole.Re < 0.0)
                {
                    poles.Add(pole);
                }
            }

            if (_digitalFilterData.FilterType == perFilterType.Chebyshev_I)
            {
                // The Butterworth circle squeezed to an ellipse; the corner becomes the ripple band's edge.
                double ripple = Math.Pow(10.0, Math.Abs(_digitalFilterData.dRp) / 10.0);
                double epsilon = Math.Sqrt(ripple - 1.0);
                double x = 1.0 / epsilon;
                double y = Math.Log(x + Math.Sqrt(x * x + 1.0)) / order;
                for (int i = 0; i < poles.Count; i++)
                {
                    poles[i] = new Complex(poles[i].Re * Math.Sinh(y), poles[i].Im * Math.Cosh(y));
                }
            }
            return poles;
        }

        /// <summary>
        /// Moves the prototype poles to the shape and corners (prewarped, sampling frequency 1) and returns
        /// the finite s-plane zeros of the shape.
        /// </summary>
        private List<Complex> ShapeSPlane(List<Complex> poles)
        {
            double w1 = 2.0 * Math.Tan(Math.PI * _rawAlpha1);
            double w2 = 2.0 * Math.Tan(Math.PI * _rawAlpha2);
            int order = poles.Count;
            List<Complex> zeros = new List<Complex>();

            switch (_digitalFilterData.Shape)
            {
                case perFilterShape.LowPass:
                    for (int i = 0; i < order; i++)
                        poles[i] = poles[i] * new Complex(w2);
                    break;
                case perFilterShape.HighPass:
                    for (int i = 0; i < order; i++)
                    {
                        poles[i] = new Complex(w1) / poles[i];
                        zeros.Add(new Complex(0.0));
                    }
                    break;
                default:
                    bool bandPass = _digitalFilterData.Shape == perFilterShape.BandPass;
                    double w0 = Math.Sqrt(w1 * w2);
                    Complex halfBandwidth = new Complex(0.5 * (w2 - w1));
                    for (int i = 0; i < order; i++)
                    {
                        Complex hba = bandPass ? poles[i] * halfBandwidth : halfBandwidth / poles[i];
                        Complex ratio = new Complex(w0) / hba;
                        Complex temp = Csqrt(new Complex(1.0) - ratio * ratio);
                        poles[i] = hba * (new Complex(1.0) + temp);
                        poles.Add(hba * (new Complex(1.0) - temp));
                        if (bandPass)
                        {
                            zeros.Add(new Complex(0.0));
                        }
                        else
                        {
                            zeros.Add(new Complex(0.0, w0));
                            zeros.Add(new Complex(0.0, -w0));
                        }
                    }
                    break;
            }
            return zeros;
        }

        /// <summary>
        /// z = (2 + s) / (2 - s) for each root, filled up to count with z = -1.
        /// </summary>
        private static Complex[] BilinearTransform(List<Complex> sRoots, int count)
        {
            Complex two = new Complex(2.0);
            Complex[] zRoots = new Complex[count];
            for (int i = 0; i < count; i++)
            {
                if (i >= sRoots.Count)
                {
                    zRoots[i] = new Complex(-1.0);
                    continue;
                }
                Complex z = (two + sRoots[i]) / (two - sRoots[i]);
                zRoots[i] = Math.Abs(z.Im) <= RealAxisTolerance * Complex.Hypot(z) ? new Complex(z.Re) : z;
            }
            return zRoots;
        }

        /// <summary>
        /// Coefficients of the product of (z - root), in ascending powers of z.
        /// </summary>
        private static Complex[] Expand(Complex[] roots)
        {
            Complex[] coeffs = new Complex[roots.Length + 1];
            coeffs[0] = new Complex(1.0);
            for (int i = 0; i < roots.Length; i++)
            {
                Complex minusRoot = -roots[i];
                for (int j = roots.Length; j >= 1; j--)
                {
                    coeffs[j] = minusRoot * coeffs[j] + coeffs[j - 1];
                }
                coeffs[0] = minusRoot * coeffs[0];
            }
            return coeffs;
        }

        private void CreateBiquads()
        {
            perFilterType type = _digitalFilterData.FilterType;
            perFilterShape shape = _digitalFilterData.Shape;
            List<Complex[]> poleGroups = GroupInTwos(_polesZPlane);
            // The shape sets the zeros of a section, except a band-stop's, which sit at the stop band centre.
            List<Complex[]> zeroGroups = shape == perFilterShape.BandStop ? GroupInTwos(_zerosZPlane) : null;

            for (int i = 0; i < poleGroups.Count; i++)
            {
                Complex[] poles = poleGroups[i];
                Biquad biquad;
                if (poles.Length == 1)
                    biquad = new Biquad(poles[0], type, shape);
                else if (zeroGroups != null)
                    biquad = new Biquad(poles, zeroGroups[i], type, shape, 2);
                else
                    biquad = new Biquad(poles, type, shape, 2);

                biquad.SetAlpha(_rawAlpha1, _rawAlpha2);
                biquad.CalcCoefficients();
                _biquads.Add(biquad);
            }
        }

        /// <summary>
        /// Conjugate pairs first, then the real roots two at a time; an odd one is left on its own.
        /// </summary>
        private static List<Complex[]> GroupInTwos(Complex[] roots)
        {
            var (groups, reals) = FilterBiquadHelper.FindComplexConjugatePairs(roots);
            for (int i = 0; i < reals.Count; i += 2)
            {
                groups.Add(i + 1 < reals.Count ? new[] { reals[i], reals[i + 1] } : new[] { reals[i] });
            }
            return groups;
        }
    }
}
