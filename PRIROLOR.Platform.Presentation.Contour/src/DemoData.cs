/*
 * Exposes demo contour, FFT and multi-buffer spectrum data held in static arrays; the array
 * properties return the stored arrays themselves, not copies, while GetMultiBufferSpectrumAt
 * copies one spectrum out of a flat buffer along with its two per-index column values.
 */
using System;

namespace PRIROLOR.Platform.Presentation.Contour
{
    public static partial class DemoData
    {
        private static float[] rawFFTValues;
        private static int rawContourArrayWidth;
        private static float[] rawContourArray;
        private static float[] rawCPBValues;
        private static float[] rawAColumnValues;
        private static float[] rawLColumnValues;

        public static float[] ContourArray { get { return rawContourArray; } }
        public static int ContourArrayWidth { get { return rawContourArrayWidth; } }
        public static float[] FFTValues { get { return rawFFTValues; } }
        public static int MultiBufferSpectrumCount { get { return 28; } }
        public static int MultiBufferSpectrumSize { get { return 27; } }

        public static float[] GetMultiBufferSpectrumAt(int index, int spectrumSize, out float aColumn, out float lColumn)
        {
            aColumn = rawAColumnValues[index];
            lColumn = rawLColumnValues[index];
            float[] result = new float[spectrumSize];
            // Spectra lie back to back, so spectrum index starts at index * spectrumSize; index 2
            // with size 27 copies elements 54 through 80, and a slice past the buffer end makes
            // Array.Copy throw.
            Array.Copy(rawCPBValues, index * spectrumSize, result, 0, spectrumSize);
            return result;
        }
    }
}
