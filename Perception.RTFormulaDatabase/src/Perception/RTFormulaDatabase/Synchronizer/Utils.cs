using System;

namespace Perception.RTFormulaDatabase.Synchronizer
{
    internal static class Utils
    {
        /// <summary>The sample time nearest to time; time itself where samples are not equally spaced (interval 0).</summary>
        internal static double SnapToSample(double time, double sampleInterval)
        {
            if (sampleInterval <= 0 || double.IsNaN(time))
                return time;
            return Math.Round(time / sampleInterval) * sampleInterval;
        }
    }
}
