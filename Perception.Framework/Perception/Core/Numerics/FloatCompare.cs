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

        /// <summary>
        /// Compares allowing for rounding: values closer than a relative 1e-9 (or an absolute 1e-12) count as equal.
        /// </summary>
        public static int Compare(double a, double b)
        {
            return Compare(a, b, Math.Max(1e-12, 1e-9 * Math.Max(Math.Abs(a), Math.Abs(b))));
        }
    }
}
