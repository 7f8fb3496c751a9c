using System;

namespace Perception.Core.Numerics
{
    /// <summary>
    /// Compares floating point values allowing for rounding: values closer than a relative
    /// 1e-9 (or an absolute 1e-12) count as equal.
    /// </summary>
    public static class FloatCompare
    {
        public static int Compare(double a, double b)
        {
            double tolerance = Math.Max(1e-12, 1e-9 * Math.Max(Math.Abs(a), Math.Abs(b)));
            if (Math.Abs(a - b) <= tolerance)
                return 0;
            return a < b ? -1 : 1;
        }
    }
}
