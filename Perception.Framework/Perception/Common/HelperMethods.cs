using Perception.Core.Numerics;

namespace Perception.Common
{
    /// <summary>Comparisons of measured values that ignore the last digits' rounding.</summary>
    public static class HelperMethods
    {
        /// <summary>-1, 0 or 1 as the first value is below, at or above the second (within rounding).</summary>
        public static int Compare(double a, double b)
        {
            return FloatCompare.Compare(a, b);
        }

        /// <summary>Whether the two values are the same within rounding.</summary>
        public static bool DoubleCompare(double a, double b)
        {
            return FloatCompare.Compare(a, b) == 0;
        }
    }
}
