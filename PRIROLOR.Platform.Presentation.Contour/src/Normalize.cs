namespace PRIROLOR.Platform.Presentation.Contour
{
    using System;

    /// <summary>
    /// Maps values to the normalized range 0..1 of an axis and back, and normalized values to
    /// pixel indices; the array methods work in place.
    /// </summary>
    public static class Normalize
    {
        /// <summary>
        /// Largest magnitude a normalized coordinate keeps; far-off points are pulled in so that
        /// pixel arithmetic on them cannot overflow.
        /// </summary>
        private const double ValidLimit = 1000.0;

        public static bool IsValid(float value)
        {
            return !float.IsNaN(value) && !float.IsInfinity(value);
        }

        public static bool IsValid(double value)
        {
            return !double.IsNaN(value) && !double.IsInfinity(value);
        }

        /// <summary>
        /// NaN becomes 0; other values are kept within +-1000.
        /// </summary>
        public static double Validate(double value)
        {
            if (double.IsNaN(value)) return 0;
            return Math.Max(-ValidLimit, Math.Min(ValidLimit, value));
        }

        public static float Validate(float value)
        {
            return (float)Validate((double)value);
        }

        /// <summary>
        /// Validates every element in place.
        /// </summary>
        public static void Validate(this float[] values)
        {
            if (values == null) return;
            for (int i = 0; i < values.Length; i++)
                values[i] = Validate(values[i]);
        }

        public static float Clip(float value)
        {
            bool clipped;
            return Clip(value, out clipped);
        }

        /// <summary>
        /// Keeps the value within 0..1; clipped tells whether it was outside (NaN gives 0, clipped).
        /// </summary>
        public static float Clip(float value, out bool clipped)
        {
            if (float.IsNaN(value)) { clipped = true; return 0f; }
            clipped = value < 0f || value > 1f;
            return Math.Max(0f, Math.Min(1f, value));
        }

        /// <summary>
        /// The normalized position (0..1) of an index among length indices.
        /// </summary>
        public static double FromIndex(int index, int length)
        {
            return length <= 1 ? 0.0 : (double)index / (length - 1);
        }

        /// <summary>
        /// The index (0..length-1) of a normalized value. A value outside 0..1 is pulled to the
        /// nearest end when clip is set, else gives the fallback; NaN always gives the fallback.
        /// </summary>
        public static int ToIndex(double value, int length, RoundingDirection direction = RoundingDirection.Floor, bool clip = true, int fallback = 0)
        {
            if (double.IsNaN(value) || length <= 0) return fallback;
            if (value < 0 || value > 1)
            {
                if (!clip) return fallback;
                value = value < 0 ? 0 : 1;
            }
            double position = value * (length - 1);
            return (int)(direction == RoundingDirection.Ceiling ? Math.Ceiling(position) : Math.Floor(position));
        }

        public static void Swap<T>(ref T a, ref T b)
        {
            T t = a;
            a = b;
            b = t;
        }

        /// <summary>
        /// Maps each value v to (v - min) / (max - min). False when the range is empty or invalid.
        /// </summary>
        public static bool Array(float[] values, float min, float max)
        {
            if (values == null || !IsValid(min) || !IsValid(max) || max == min) return false;
            float range = max - min;
            for (int i = 0; i < values.Length; i++)
                values[i] = (values[i] - min) / range;
            return true;
        }

        /// <summary>
        /// Finds the values' minimum and maximum and scales them by the larger magnitude, so the
        /// result lies within -1..+1. False when there is no valid value or all are zero.
        /// </summary>
        public static bool Array(float[] values, out float min, out float max)
        {
            if (!GetArrayMinMax(values, out min, out max)) return false;
            float scale = Math.Max(Math.Abs(min), Math.Abs(max));
            if (scale == 0f) return false;
            for (int i = 0; i < values.Length; i++)
                values[i] /= scale;
            return true;
        }

        /// <summary>
        /// Maps each normalized value n back to min + n * (max - min).
        /// </summary>
        public static bool InverseArray(float[] values, float min, float max)
        {
            if (values == null || !IsValid(min) || !IsValid(max)) return false;
            float range = max - min;
            for (int i = 0; i < values.Length; i++)
                values[i] = min + values[i] * range;
            return true;
        }

        /// <summary>
        /// Logarithmic scale ending at maxValue and spanning the given number of decades: v maps to
        /// 1 + log10(v / maxValue) / decades (maxValue gives 1, maxValue / 10^decades gives 0).
        /// </summary>
        public static bool ArrayLog(float[] values, float maxValue, float decades)
        {
            if (values == null || !(maxValue > 0) || !(decades > 0)) return false;
            for (int i = 0; i < values.Length; i++)
                values[i] = (float)(1.0 + Math.Log10(values[i] / maxValue) / decades);
            return true;
        }

        /// <summary>
        /// The inverse of <see cref="ArrayLog"/>: n maps to maxValue * 10^((n - 1) * decades).
        /// </summary>
        public static bool InverseArrayLog(float[] values, float maxValue, float decades)
        {
            if (values == null || !(maxValue > 0) || !(decades > 0)) return false;
            for (int i = 0; i < values.Length; i++)
                values[i] = (float)(maxValue * Math.Pow(10.0, (values[i] - 1.0) * decades));
            return true;
        }

        /// <summary>
        /// Minimum and maximum of the valid values; false (and NaN) when there is none.
        /// </summary>
        public static bool GetArrayMinMax(float[] values, out float min, out float max)
        {
            min = float.NaN;
            max = float.NaN;
            if (values == null) return false;
            foreach (float v in values)
            {
                if (!IsValid(v)) continue;
                if (float.IsNaN(min) || v < min) min = v;
                if (float.IsNaN(max) || v > max) max = v;
            }
            return !float.IsNaN(min);
        }

        public static bool GetArrayMax(float[] values, out float max)
        {
            float min;
            return GetArrayMinMax(values, out min, out max);
        }

        /// <summary>
        /// Sum of the valid values from index first to last (both included) times the bin width.
        /// </summary>
        public static bool GetArrayTotal(float[] values, double binWidth, int first, int last, out float total)
        {
            total = float.NaN;
            if (values == null || values.Length == 0) return false;
            if (first > last) Swap(ref first, ref last);
            first = Math.Max(0, first);
            last = Math.Min(values.Length - 1, last);
            if (first > last) return false;
            double sum = 0;
            for (int i = first; i <= last; i++)
                if (IsValid(values[i])) sum += values[i];
            total = (float)(sum * binWidth);
            return true;
        }

        /// <summary>
        /// The last valid value of the array.
        /// </summary>
        public static bool GetLastValidArrayValue(float[] values, out float value)
        {
            value = float.NaN;
            if (values == null) return false;
            for (int i = values.Length - 1; i >= 0; i--)
            {
                if (IsValid(values[i]))
                {
                    value = values[i];
                    return true;
                }
            }
            return false;
        }
    }
}
