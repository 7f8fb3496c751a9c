using System;
using System.Collections.Generic;

namespace Perception.Core.Numerics
{
    /// <summary>
    /// Picks round scale values (steps of 1, 2 or 5 times a power of ten) between two limits.
    /// </summary>
    public static class NiceScale
    {
        /// <summary>
        /// Round values from the lower to the upper of the two limits, about divisions steps apart;
        /// octaves tells how many doublings the range spans.
        /// </summary>
        public static double[] Make(double to, double from, int divisions, out int octaves)
        {
            double low = Math.Min(from, to), high = Math.Max(from, to);
            octaves = low > 0 ? (int)Math.Round(Math.Log(high / low, 2)) : 0;
            if (double.IsNaN(low) || double.IsNaN(high) || high <= low || divisions < 1)
                return new[] { low };

            double raw = (high - low) / divisions;
            double magnitude = Math.Pow(10, Math.Floor(Math.Log10(raw)));
            double step = magnitude * (raw / magnitude <= 1 ? 1 : raw / magnitude <= 2 ? 2 : raw / magnitude <= 5 ? 5 : 10);
            var values = new List<double>();
            for (double v = Math.Floor(low / step) * step; v <= high + step * 1e-9; v += step)
                values.Add(Math.Round(v / step) * step);
            return values.ToArray();
        }
    }
}
