using System;

namespace Perception.FFT
{
    /// <summary>
    /// The discrete Fourier transform of real frames: an in-place radix-2 FFT, and the one-sided
    /// spectrum of a frame (window, transform, scaling by the spectrum type).
    /// </summary>
    public static class FFT
    {
        /// <summary>
        /// Transforms re/im in place; the length must be a power of two.
        /// </summary>
        public static void Transform(double[] re, double[] im)
        {
            int n = re.Length;
            if (n != im.Length || n == 0 || (n & (n - 1)) != 0)
                throw new ArgumentException("The frame length must be a power of two.");

            for (int i = 1, j = 0; i < n; i++)
            {
                int bit = n >> 1;
                for (; (j & bit) != 0; bit >>= 1)
                    j ^= bit;
                j ^= bit;
                if (i < j)
                {
                    double t = re[i]; re[i] = re[j]; re[j] = t;
                    t = im[i]; im[i] = im[j]; im[j] = t;
                }
            }

            for (int length = 2; length <= n; length <<= 1)
            {
                double angle = -2 * Math.PI / length;
                double wRe = Math.Cos(angle), wIm = Math.Sin(angle);
                for (int start = 0; start < n; start += length)
                {
                    double uRe = 1, uIm = 0;
                    for (int k = 0; k < length / 2; k++)
                    {
                        int a = start + k, b = a + length / 2;
                        double vRe = re[b] * uRe - im[b] * uIm;
                        double vIm = re[b] * uIm + im[b] * uRe;
                        re[b] = re[a] - vRe; im[b] = im[a] - vIm;
                        re[a] += vRe; im[a] += vIm;
                        double next = uRe * wRe - uIm * wIm;
                        uIm = uRe * wIm + uIm * wRe;
                        uRe = next;
                    }
                }
            }
        }

        /// <summary>
        /// The one-sided spectrum (N/2 + 1 lines, 0 Hz to fs/2, spaced fs/N) of the samples,
        /// windowed and scaled so that a sine of amplitude A shows A (Linear), A²/2 (AutoPower)
        /// or its power per hertz (PSD, RootHertz, ESD) at its line.
        /// </summary>
        public static float[] Spectrum(float[] samples, double sampleRate, FFTWindow window, SpectrumType type)
        {
            int n = samples.Length;
            double[] w = FFTWindows.Create(window, n);
            var re = new double[n];
            var im = new double[n];
            double sum = 0, sumSquares = 0;
            for (int i = 0; i < n; i++)
            {
                re[i] = samples[i] * w[i];
                sum += w[i];
                sumSquares += w[i] * w[i];
            }
            Transform(re, im);

            var spectrum = new float[n / 2 + 1];
            for (int k = 0; k < spectrum.Length; k++)
            {
                double magnitude2 = re[k] * re[k] + im[k] * im[k];
                double oneSided = (k == 0 || k == n / 2) ? 1.0 : 2.0;
                double amplitude = Math.Sqrt(magnitude2) * oneSided / sum;
                double psd = magnitude2 * oneSided / (sampleRate * sumSquares);
                double value;
                switch (type)
                {
                    case SpectrumType.Linear: value = amplitude; break;
                    case SpectrumType.AutoPower: value = k == 0 ? amplitude * amplitude : amplitude * amplitude / 2; break;
                    case SpectrumType.PSD: value = psd; break;
                    case SpectrumType.RootHertz: value = Math.Sqrt(psd); break;
                    case SpectrumType.ESD: value = psd * n / sampleRate; break;
                    default: value = amplitude; break;
                }
                spectrum[k] = (float)value;
            }
            return spectrum;
        }
    }
}
