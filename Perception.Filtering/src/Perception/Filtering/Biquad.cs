/*
 * Holds one filter section built from two poles and two zeros (or one of each for a single real
 * pole) and turns them into polynomial coefficients and a normalising gain. A constructor stores
 * the poles and either takes the zeros as given or places them from the shape. SetAlpha may then
 * replace the two values passed to IIRFilter.Expandpoly. CalcCoefficients must run before Zeros,
 * Poles, Gain or the b and a accessors are read, because it fills the arrays and the gain they
 * return.
 */
using Perception.MathSupport;

namespace Perception.Filtering
{
    public class Biquad
    {
        private Complex _pole0;      // pole filters denominator with sampling frequency set to 1
        private Complex _pole1;      // pole filters denominator with sampling frequency set to 1
        private Complex _zero0;      // zero filters numerator with sampling frequency set to 1
        private Complex _zero1;      // zero filters numerator with sampling frequency set to 1
        private perFilterShape _shape;
        /// <summary>
        /// True only when built by the single-pole constructor; CalcCoefficients then expands just
        /// _pole0 and _zero0.
        /// </summary>
        private bool _isMonoQuad;

        /// <summary>
        /// Complex gains written by Expandpoly; CalcCoefficients picks one or two of them, by
        /// shape, to compute _gain.
        /// </summary>
        private Complex _DCgain;
        private Complex _FCgain;
        private Complex _HFgain;

        /// <summary>
        /// Both arrays stay null until CalcCoefficients runs.
        /// </summary>
        private double[] _zeros;
        private double[] _poles;
        private double _gain;
        private int _order;

        public double[] Zeros => _zeros;
        public double[] Poles => _poles;
        public double Gain => _gain;
        public bool IsMonoQuad => _isMonoQuad;

        public Complex Pole0
        {
            get { return _pole0; }
        }

        public Complex Pole1
        {
            get { return _pole1; }
        }


        public Complex Zero0
        {
            get { return _zero0; }
        }

        public Complex Zero1
        {
            get { return _zero1; }
        }



        /// <summary>
        /// These index _zeros directly, so reading them before CalcCoefficients has filled the
        /// array throws.
        /// </summary>
        public double b0 => _zeros[0];
        public double b1 => _zeros[1];
        /// <summary>
        /// The array can have fewer than three entries, so the third coefficient falls back to 0
        /// instead of indexing past the end.
        /// </summary>
        public double b2 => _zeros.Length>2 ? _zeros[2] : 0;

        public double a0 => _poles[0];
        public double a1 => _poles[1];
        public double a2 => _poles.Length > 2 ? _poles[2] : 0;

        /// <summary>
        /// Gets the type of the filter
        /// </summary>
        public perFilterShape Shape => _shape;

        public perFilterType FilterType => _filterType;
        private             perFilterType _filterType = perFilterType.Butterworth;
        /// <summary>
        /// Values handed to Expandpoly when SetAlpha is never called.
        /// </summary>
        private             double        _rawAlpha1 = 0.01;
        private             double        _rawAlpha2 = 0.01;

        /// <summary>
        /// constructor for complex pole/zero pairs raw alpha values are not warped aet zero beased on Shape
        /// </summary>
        /// <param name="poles"></param>
        /// <param name="filterType"></param>
        /// <param name="shape"></param>
        /// <param name="order"></param>
        public Biquad(Complex[] poles, perFilterType filterType, perFilterShape shape, int order)
        {
            _isMonoQuad = false;
            // Only the first two entries of poles are read; an array with fewer than two throws.
            _pole0 = poles[0];
            _pole1 = poles[1];

            _filterType = filterType;
            _shape      = shape;
            _order      = order;
            // Zeros are placed from the shape, so _shape must be assigned before this call.
            CreateZeros();
        }

        /// <summary>
        /// Takes the zeros as given and skips CreateZeros, so the shape does not move them.
        /// </summary>
        public Biquad(Complex[] poles, Complex[] zeros, perFilterType filterType, perFilterShape filterShape, int order)
        {
            _isMonoQuad = false;
            _pole0 = poles[0];
            _pole1 = poles[1];

            _zero0 = zeros[0];
            _zero1 = zeros[1];

            _filterType = filterType;
            _shape      = filterShape;
            _order = order;

        }

        /// <summary>
        /// constructor for real pole/zero pairs raw alpha values are not warped aet zero beased on Shape
        /// </summary>
        /// <param name="pole"></param>
        /// <param name="filterType"></param>
        /// <param name="filterShape"></param>
        public Biquad(Complex pole, perFilterType filterType, perFilterShape filterShape)
        {
            _order = 1;
            _isMonoQuad = true;
            _pole0 = pole;
            // _pole1 is set to zero, but CalcCoefficients never reads it while _isMonoQuad is
            // true.
            _pole1 = new Complex(0.0, 0.0);
            _filterType = filterType;
            _shape      = filterShape;
            CreateZeros();
        }

        /// <summary>
        /// Stores the values only; the coefficients change on the next CalcCoefficients call.
        /// </summary>
        public void SetAlpha(double alpha1, double alpha2)
        {
            _rawAlpha1 = alpha1;
            _rawAlpha2 = alpha2;
        }

        public void CalcCoefficients()
        {
            // A mono section passes one pole and one zero to Expandpoly instead of two.
            int polyLength = _isMonoQuad ? 1 : 2;

            Complex[] poles = new Complex[polyLength];
            Complex[] zeros = new Complex[polyLength];
            poles[0] = _pole0;
            zeros[0] = _zero0;
            if (!_isMonoQuad)
            {
                poles[1] = _pole1;
                zeros[1] = _zero1;
            }


            // Expandpoly writes the coefficient arrays and the three complex gains straight into
            // the fields.
            IIRFilter.Expandpoly(zeros, poles, _rawAlpha1, _rawAlpha2, out _zeros, out _poles, out _DCgain, out _FCgain, out _HFgain);

            // The gain is the magnitude of the response where the passband lies: DC for low-pass,
            // high frequency for high-pass, the centre gain for band-pass.
            switch (_shape)
            {
                case perFilterShape.LowPass:
                    _gain   = Complex.Hypot(_DCgain);
                    break;
                case perFilterShape.HighPass:
                    _gain  = Complex.Hypot(_HFgain);
                    break;
                case perFilterShape.BandPass:
                    _gain = Complex.Hypot(_FCgain);
                    break;
                case perFilterShape.BandStop:
                    // Band-stop has passbands at both ends, so it takes the magnitude of Csqrt of
                    // the product of the DC and high-frequency gains.
                    Complex g = IIRFilter.Csqrt(_DCgain * _HFgain);
                    _gain = Complex.Hypot(g);
                    break;
                default:
                    // Any other shape gets unit gain.
                    _gain = 1.0;
                    break;

            }
        }

        /// <summary>
        /// A zero at -1 puts a null at half the sampling rate and one at +1 a null at DC: low-pass
        /// places both at -1, high-pass both at +1, band-pass one of each.
        /// </summary>
        private void CreateZeros()
        {
            switch (_shape)
            {
                case perFilterShape.LowPass:
                    _zero0 = new Complex(-1.0, 0.0);
                    _zero1 = new Complex(-1.0, 0.0);
                    break;
                case perFilterShape.HighPass:
                    _zero0 = new Complex(1.0, 0.0);
                    _zero1 = new Complex(1.0, 0.0);
                    break;
                case perFilterShape.BandPass:
                    _zero0 = new Complex(1.0, 0.0);
                    _zero1 = new Complex(-1.0, 0.0);
                    break;
                // Band-stop leaves both zero fields as they are.
                case perFilterShape.BandStop:
                    break;
                default:
                    _zero0 = new Complex(-1.0, 0.0);
                    _zero1 = new Complex(-1.0, 0.0);
                    break;
            }
        }








    }
}
