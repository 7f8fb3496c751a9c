using System;
using System.Collections.Generic;
using Perception.MathSupport;

namespace Perception.Filtering
{
    public class FilterBiquadHelper
    {
        /// <summary>
        /// Order 0 is a pure gain, so k has no effect.
        /// </summary>
        public static FilterCoeffs biquad0(double b0, double k)
        {
            return new FilterCoeffs { a0 = 1.0, a1 = 0.0, a2 = 0.0, b0 = b0, b1 = 0.0, b2 = 0.0, order = 0 };
        }

        /// <summary>
        /// Bilinear mapping of (b0 + b1 s) / (1 + a1 s) with s replaced by k(1 - z^-1)/(1 + z^-1)
        /// tuned to these terms, normalised so a0 is 1; a zero denominator yields infinity or NaN.
        /// </summary>
        public static FilterCoeffs biquad1(double a1, double b0, double b1, double k)
        {
            FilterCoeffs coefs = default(FilterCoeffs);
            coefs.a0 = 1.0;
            double denominator = (1.0 + k * a1);
            coefs.a1 = (1.0 - k * a1) / denominator;
            coefs.a2 = 0.0;
            coefs.b0 = (b0 + k * b1) / denominator;
            coefs.b1 = (b0 - k * b1) / denominator;
            coefs.b2 = 0.0;
            coefs.order = 1;
            return coefs;
        }

        /// <summary>
        /// Second-order form of the same mapping; every term is divided by the same denominator so
        /// a0 stays 1.
        /// </summary>
        public static FilterCoeffs biquad2(double a1, double a2, double b0, double b1, double b2, double k)
        {
            FilterCoeffs coefs = default(FilterCoeffs);
            coefs.a0 = 1.0;
            double denominator = (1.0 + k * a1 + k * k * a2);
            coefs.a1 = 2.0 * (1.0 - k * k * a2) / denominator;
            coefs.a2 = (1.0 - k * a1 + k * k * a2) / denominator;
            coefs.b0 = (b0 + k * b1 + k * k * b2) / denominator;
            coefs.b1 = 2.0 * (b0 - k * k * b2) / denominator;
            coefs.b2 = (b0 - k * b1 + k * k * b2) / denominator;
            coefs.order = 2;
            return coefs;
        }

        public static double GetWarpingFactor(double fs, double fp)
        {
            double k;
            // With fp = 0 this is the plain bilinear constant 2fs; otherwise it is prewarped so
            // the response matches exactly at fp, e.g. fs = 4 and fp = 1 give 2π/tan(π/4) = 2π.
            if (fp == 0)
                k = 2 * fs;
            else
                k = 2 * Math.PI * fp / Math.Tan(Math.PI * fp / fs);
            return k;
        }

        public static int GetOrder(FilterCoeffs coeffs)
        {
            if (coeffs.a2 != 0 || coeffs.b2 != 0)
            {
                return 2;
            }
            else if (coeffs.a1 != 0 || coeffs.b1 != 0)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }


        /// <summary>
        /// Will check to see if two complex values are a conjugate pair
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        private static bool CheckConjugatePair(Complex a, Complex b)
        {
            // Equal real parts and opposite imaginary parts; a real value pairs with an equal real
            // value.
            if (CompareDouble(a.Re, b.Re, 0.0001) &&
                CompareDouble(a.Im, -b.Im, 0.0001))
                return true;
            return false;
        }

        /// <summary>
        /// Returns true of the values are withing 0.0001% of each other (if tolerance = 0.0001)
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <param name="tolerance"></param>
        /// <returns></returns>
        public static bool CompareDouble(double a, double b, double tolerance)
        {

            // if both are NAN, return true
            if (double.IsNaN(a) && double.IsNaN(b))
                return true;

            // if only one is NAN, return false
            if (double.IsNaN(a) || double.IsNaN(b))
                return false;

            // adapt tolerance to our needs, 0.0001 tolarance will only accept difference below 0.0001%
            double max = Math.Max(Math.Abs(a), Math.Abs(b));
            // The tolerance is a percentage of the larger magnitude, so 0.0001 means 1e-6
            // relative; when both values are zero only an exact match passes.
            tolerance = max * tolerance/100;

            // compare numbers using tolerance
            return (Math.Abs(a - b) <= tolerance);
        }

        /// <summary>
        /// This function will take in an array of complex numbers, and identify the 
        /// conjugate pairs.  The output will be a list of arrays of the conjugate
        /// pairs, and a list of the non-conjugate pair.
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        public static (List<Complex[]> complexConjugatePairs, List<Complex> realValues) FindComplexConjugatePairs(
            Complex[] values)
        {
            List<Complex[]> complexConjugatePairs = new List<Complex[]>();
            List<Complex> realValues = new List<Complex>();

            int nrValues = values.Length;
            bool[] skipPair = new bool[values.Length];

            // Greedy pairing where each value joins at most one pair with the first later match;
            // unmatched values, real or not, go to realValues in input order.
            for (int i = 0; i < values.Length; i++)
            {
                if (!skipPair[i]) //if pair not processed yet
                {
                    bool isPairFound = false;
                    for (int j = i + 1; j < nrValues; j++)
                    {
                        if (!skipPair[j])
                        {
                            if (FilterBiquadHelper.CheckConjugatePair(values[i], values[j]))
                            {
                                complexConjugatePairs.Add(new Complex[] { values[i], values[j] });
                                isPairFound = true;
                                skipPair[i] = true;
                                skipPair[j] = true;
                                break;
                            }
                        }
                    }

                    if (!isPairFound)
                    {
                        realValues.Add(values[i]);
                        skipPair[i] = true;
                    }
                }
            }

            return (complexConjugatePairs, realValues);
        }
    }


}
