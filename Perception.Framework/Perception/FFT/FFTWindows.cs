/*
 * Computes window weights from the position x = i/(n-1), which runs from 0 to 1 so that the first
 * and last points sit at the window's ends. FFT.Spectrum multiplies the samples by these weights
 * and scales by their sum and sum of squares, so a window change alters the shape but not the
 * amplitude calibration.
 */
using System;

namespace Perception.FFT
{
    /// <summary>
    /// The window functions: the weights of a frame of n points.
    /// </summary>
    public static class FFTWindows
    {
        public static double[] Create(FFTWindow window, int n)
        {
            var w = new double[n];
            for (int i = 0; i < n; i++)
            {
                // With one point, (n-1) would be 0 and 0/0 would give NaN, so x is fixed at 0.
                double x = n > 1 ? (double)i / (n - 1) : 0.0;
                double c = 2 * Math.PI * x;
                switch (window)
                {
                    case FFTWindow.WINDOW_HANNING: w[i] = 0.5 - 0.5 * Math.Cos(c); break;
                    case FFTWindow.WINDOW_HAMMING: w[i] = 0.54 - 0.46 * Math.Cos(c); break;
                    case FFTWindow.WINDOW_BARTLETT: w[i] = 1 - Math.Abs(2 * x - 1); break;
                    case FFTWindow.WINDOW_WELCH: w[i] = 1 - Math.Pow(2 * x - 1, 2); break;
                    case FFTWindow.WINDOW_BLACKMAN_COMMON: w[i] = 0.42 - 0.5 * Math.Cos(c) + 0.08 * Math.Cos(2 * c); break;
                    case FFTWindow.WINDOW_BLACKMAN_LINEARDECAY: w[i] = 0.42659 - 0.49656 * Math.Cos(c) + 0.076849 * Math.Cos(2 * c); break;
                    case FFTWindow.WINDOW_BLACKMAN_PEAKHOLDSIDELOBE: w[i] = 0.35875 - 0.48829 * Math.Cos(c) + 0.14128 * Math.Cos(2 * c) - 0.01168 * Math.Cos(3 * c); break;
                    case FFTWindow.WINDOW_AGILENT_MAXFLAT:
                    // Both enum values share one five-term cosine sum.
                    case FFTWindow.WINDOW_AGILENT_936_FLATTOP: w[i] = 0.21557895 - 0.41663158 * Math.Cos(c) + 0.277263158 * Math.Cos(2 * c) - 0.083578947 * Math.Cos(3 * c) + 0.006947368 * Math.Cos(4 * c); break;
                    // The shape parameter is fixed at 3π. The ratio is 1 at the centre (x = 0.5)
                    // and falls to 1/I0(3π) at both ends.
                    case FFTWindow.WINDOW_KAISER_BESSEL: w[i] = BesselI0(3 * Math.PI * Math.Sqrt(1 - Math.Pow(2 * x - 1, 2))) / BesselI0(3 * Math.PI); break;
                    // With alpha 0.5, cosine tapers cover the first and last quarters and the
                    // middle half is flat at 1.
                    case FFTWindow.WINDOW_TUKEY: w[i] = Tukey(x, 0.5); break;
                    default: w[i] = 1.0; break;
                }
            }
            return w;
        }

        private static double Tukey(double x, double alpha)
        {
            if (x < alpha / 2) return 0.5 * (1 + Math.Cos(Math.PI * (2 * x / alpha - 1)));
            // The right taper mirrors the left one: x = 0.75 gives cos 0 = 1, and x = 1 gives cos
            // π, so the weight is 0.
            if (x > 1 - alpha / 2) return 0.5 * (1 + Math.Cos(Math.PI * (2 * x / alpha - 2 / alpha + 1)));
            return 1.0;
        }

        private static double BesselI0(double x)
        {
            double sum = 1, term = 1;
            for (int k = 1; k < 50; k++)
            {
                // Builds the power series of I0 term by term, each term being the previous one
                // times (x/2k)², and stops once a term drops below 1e-12 of the sum or after 49
                // terms.
                term *= (x / (2 * k)) * (x / (2 * k));
                sum += term;
                if (term < 1e-12 * sum) break;
            }
            return sum;
        }
    }
}
