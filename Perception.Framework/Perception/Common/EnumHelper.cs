using System;

namespace Perception.Common
{
    /// <summary>Flag tests on enumerations.</summary>
    public static class EnumHelper<T> where T : struct
    {
        public static bool IsFlagSet(T value, T flag)
        {
            long v = Convert.ToInt64(value);
            long f = Convert.ToInt64(flag);
            return f != 0 && (v & f) == f;
        }
    }
}
