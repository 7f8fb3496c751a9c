using System;

namespace Perception.MathSupport
{
    /// <summary>
    /// A complex number for the filter design and response maths: poles and zeros in the s- and z-plane
    /// and polynomials evaluated on the unit circle.
    /// </summary>
    public struct Complex
    {
        public Complex(double re) : this(re, 0.0)
        {
        }

        public Complex(double re, double im)
        {
            Re = re;
            Im = im;
        }

        public double Re { get; }

        public double Im { get; }

        public static Complex operator +(Complex a, Complex b)
        {
            return new Complex(a.Re + b.Re, a.Im + b.Im);
        }

        public static Complex operator -(Complex a, Complex b)
        {
            return new Complex(a.Re - b.Re, a.Im - b.Im);
        }

        public static Complex operator -(Complex a)
        {
            return new Complex(-a.Re, -a.Im);
        }

        public static Complex operator *(Complex a, Complex b)
        {
            return new Complex(a.Re * b.Re - a.Im * b.Im, a.Re * b.Im + a.Im * b.Re);
        }

        public static Complex operator /(Complex a, Complex b)
        {
            double denominator = b.Re * b.Re + b.Im * b.Im;
            return new Complex((a.Re * b.Re + a.Im * b.Im) / denominator, (a.Im * b.Re - a.Re * b.Im) / denominator);
        }

        /// <summary>
        /// Magnitude |z|.
        /// </summary>
        public static double Hypot(Complex z)
        {
            return Math.Sqrt(z.Re * z.Re + z.Im * z.Im);
        }

        /// <summary>
        /// Argument of z in radians, -π..π.
        /// </summary>
        public static double atan2(Complex z)
        {
            return Math.Atan2(z.Im, z.Re);
        }

        /// <summary>
        /// e^(jθ): the point at angle θ on the unit circle.
        /// </summary>
        public static Complex Expj(double theta)
        {
            return new Complex(Math.Cos(theta), Math.Sin(theta));
        }

        /// <summary>
        /// Ratio of two polynomials in z, each given by its first count coefficients in ascending powers
        /// (coeffs[i] multiplies z^i).
        /// </summary>
        public static Complex Evaluate(Complex[] topCoeffs, int nTop, Complex[] bottomCoeffs, int nBottom, Complex z)
        {
            return Eval(topCoeffs, nTop, z) / Eval(bottomCoeffs, nBottom, z);
        }

        private static Complex Eval(Complex[] coeffs, int count, Complex z)
        {
            Complex sum = new Complex(0.0);
            for (int i = count - 1; i >= 0; i--)
            {
                sum = sum * z + coeffs[i];
            }
            return sum;
        }
    }
}
