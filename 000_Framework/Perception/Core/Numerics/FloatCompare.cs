using System;

namespace Perception.Core.Numerics
{
    /// <summary>
    /// Compares floating point values within a tolerance.
    /// </summary>
    public static class FloatCompare
    {
        /// <summary>
        /// 0 when the values differ by no more than the tolerance, otherwise -1 or 1 as d1 is smaller or larger.
        /// </summary>
        public static int Compare(double d1, double d2, double tolerance)
        {
            if (Math.Abs(d1 - d2) <= tolerance)
                return 0;
            return d1 < d2 ? -1 : 1;
        }
    }
}
