using System;

namespace PRIROLOR.Platform.Presentation.Contour
{
    /// <summary>
    /// The demo tables, worked out once: a power spectrum of a test signal, a contour of a
    /// rising tone, and 1/3-octave spectra with their A-weighted and linear totals.
    /// </summary>
    public static partial class DemoData
    {
        static DemoData()
        {
            rawFFTValues = CreatePowerSpectrum(512);

            rawContourArrayWidth = 64;
            rawContourArray = new float[rawContourArrayWidth * rawContourArrayWidth];
            for (int x = 0; x < rawContourArrayWidth; x++)
            {
                double peak = 8 + x * 0.75;
                for (int y = 0; y < rawContourArrayWidth; y++)
                    rawContourArray[x * rawContourArrayWidth + y] = (float)Math.Exp(-Math.Pow(y - peak, 2) / 8.0);
            }

            int count = MultiBufferSpectrumCount;
            int size = MultiBufferSpectrumSize;
            rawCPBValues = new float[count * size];
            rawAColumnValues = new float[count];
            rawLColumnValues = new float[count];
            for (int i = 0; i < count; i++)
            {
                double energy = 0, energyA = 0;
                for (int band = 0; band < size; band++)
                {
                    // Levels in dB: a hump that moves up one band per spectrum.
                    double level = 60 - Math.Abs(band - (i % size)) * 3.0;
                    rawCPBValues[i * size + band] = (float)level;
                    energy += Math.Pow(10, level / 10);
                    // A rough A-weighting: the lowest bands are damped the most.
                    energyA += Math.Pow(10, (level - Math.Max(0, 12 - band) * 2.5) / 10);
                }
                rawLColumnValues[i] = (float)(10 * Math.Log10(energy));
                rawAColumnValues[i] = (float)(10 * Math.Log10(energyA));
            }
        }

        /// <summary>
        /// |X(k)|^2 / n of two sines (bins 40 and 97) over a small ripple, by a discrete Fourier transform.
        /// </summary>
        private static float[] CreatePowerSpectrum(int n)
        {
            var signal = new double[n];
            for (int t = 0; t < n; t++)
                signal[t] = Math.Sin(2 * Math.PI * 40 * t / n) + 0.25 * Math.Sin(2 * Math.PI * 97 * t / n) + 0.01 * Math.Cos(2 * Math.PI * 7.3 * t / n);

            var power = new float[n / 2];
            for (int k = 0; k < power.Length; k++)
            {
                double re = 0, im = 0;
                for (int t = 0; t < n; t++)
                {
                    double angle = 2 * Math.PI * k * t / n;
                    re += signal[t] * Math.Cos(angle);
                    im -= signal[t] * Math.Sin(angle);
                }
                power[k] = (float)((re * re + im * im) / n);
            }
            return power;
        }
    }
}
