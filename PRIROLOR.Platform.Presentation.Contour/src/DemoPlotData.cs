/*
 * Builds contour plot data from DemoData.ContourArray. It takes the square root of each value,
 * then splits the row-major array into one vertical range per row of width values. The out
 * parameters always receive fixed axis deltas and units. verticalLimits is replaced only when the
 * caller passes null.
 */
using System;

namespace PRIROLOR.Platform.Presentation.Contour
{
    /// <summary>
    /// Demo data for contour plot
    /// </summary>
    public static class DemoPlotData
    {
        #region Public static methods

        /// <summary>
        /// Creates <see cref="IPlotData"/> Contour demo data set
        /// </summary>
        public static IPlotData CreateContour(int seed, int maxSeed, float numberOfDecades,
            out float max, out float verticalLinearDelta, out float horizontalLinearDelta, 
            out string horizontalUnit, out string levelUnit, ref AxisLimits verticalLimits)
        {
            // The ref parameter hands the new IndexAxisLimits(2) back to the caller whenever they
            // passed null.
            if (verticalLimits == null)
                verticalLimits = new IndexAxisLimits(2);

            verticalLinearDelta = 1;
            horizontalLinearDelta = 4;
            horizontalUnit = "Hz";
            levelUnit = "V";

            int width = DemoData.ContourArrayWidth;
            int height = DemoData.ContourArray.Length / width;
            float[] graphData = new float[height * width];

            for (int i = 0; i < graphData.Length; i++)
                graphData[i] = (float)Math.Sqrt(DemoData.ContourArray[i]);

            // If no maximum can be found, the method returns null. A found maximum is replaced
            // right after by a fixed 1.8E-3.
            if (!Normalize.GetArrayMax(graphData, out max))
                return null;

            max = 1.8E-3f;

            // The grid holds height ranges, and each range holds width values taken from one row.
            IPlotData result = new PlotData(height, width);
            for (int i = 0; i < height; i++)
            {
                float[] verticalRange = new float[width];
                for (int j = 0; j < width; j++)
                {
                    verticalRange[j] = graphData[width * i + j];
                }
                result.SetVerticalRange(i, verticalRange);
                // Calling ValidateMinMax after each range keeps the min and max current as rows
                // are added.
                result.ValidateMinMax();
            }

            return result;
        }

        #endregion
    }
}
