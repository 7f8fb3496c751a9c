/*
 * Computes axis tick positions: evenly spaced linear ticks, logarithmic ticks at fixed multipliers
 * of each power of ten, and fixed quarter fractions of 0..1. The private double routines do the
 * work, and the public float methods widen their inputs, call them and narrow the results through
 * ToSingleArray. CreateLinear calls the linear routine more than once, passing each returned step
 * back halved or doubled to steer the tick count. The only shared state is the read-only step
 * tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PRIROLOR.Platform.Presentation.Contour
{
    internal static class TickFactory
    {
        /// <summary>
        /// Multipliers within one decade; the longer tables are picked when the range covers fewer
        /// decades, so LOG_3 puts ticks at 1, 2 and 5 times each power of ten.
        /// </summary>
        private static readonly double[] LOG_1 = {1.0};
        private static readonly double[] LOG_2 = {1.0, 3.0};
        private static readonly double[] LOG_3 = {1.0, 2.0, 5.0};
        private static readonly double[] LOG_6 = {1.0, 1.5, 2.0, 3.0, 5.0, 7.0};

        /// <summary>
        /// Quarter positions on a 0..1 scale; NORM_1 is the same set without 0.
        /// </summary>
        private static readonly float[] NORM_0 = {0.0f, 0.25f, 0.5f, 0.75f, 1.0f};
        private static readonly float[] NORM_1 = {0.25f, 0.5f, 0.75f, 1.0f};

        #region Linear

        /// <summary>
        /// A fixedDelta above 0 is used as the step unchanged; otherwise a step is derived from the
        /// normalized upper bound. actualDelta reports the step used.
        /// </summary>
        private static bool CreateLinTickValues(double dFrom, double dTo, double fixedDelta, out double[] pValues,
            out double actualDelta)
        {
            pValues = null;
            actualDelta = 0.0;

            if (double.IsNaN(dFrom))
                return false;

            if (double.IsNaN(dTo))
                return false;

            if (Math.Abs(dFrom) > 1e300)
                return false;

            if (Math.Abs(dTo) > 1e300)
                return false;

            //
            // normalize the values:
            //
            double from = dFrom;
            double to = dTo;
            // Swapping makes from not greater than to, so the ticks come out ascending whatever
            // the argument order.
            if (to < from)
            {
                from = dTo;
                to = dFrom;
            }

            if (from == to)
            {
                pValues = new double[] {from};
                return true;
            }

            double takeInCount = 0.0;
            // A narrow band far from zero is shifted to start at 0 and shifted back at the end:
            // 1000.2..1000.5 spans 0.3, less than 0.001 × 1000.5, so ticks are computed for 0..0.3
            // and takeInCount 1000.2 is added to each.
            if (Math.Abs(to - from) < 0.001f * Math.Abs(to))
            {
                to = to - from;
                takeInCount = from;
                from = 0.0;
            }

            bool forceZero = false;

            double normFrom;
            double shiftFrom;
            Rounding.Normalize(-from, out normFrom, out shiftFrom);
            double normTo;
            double shiftTo;
            Rounding.Normalize(to, out normTo, out shiftTo);

            //
            // Check if shifting is equal
            // 
            if (shiftFrom == shiftTo)
            {
                // same scale, so compare first 2 digits:
                int fromDigits = (int) (normFrom * 100.0);
                int toDigits = (int) (normTo * 100.0);
                // For -50..50 both inputs are 50, so forceZero is set and the ticks are built
                // outward from 0 in both directions.
                forceZero = (fromDigits == toDigits);
            }

            //
            // normalize special case, 0..1.2 and normalized values NaN
            //
            double normScale;
            double dValue;
            double scale;

            // The automatic step depends only on the upper bound.
            normScale = normTo;
            scale = shiftTo;
            dValue = 1.0;

            //
            // compute correct offset
            //
            if (fixedDelta > 0.0)
            {
                dValue = fixedDelta;
            }
            else
            {
                //
                // compute scale factor.
                //
                if (normScale > 5.0)
                    dValue = 10.0 * scale / 10.0;
                else if (normScale > 4.0)
                    dValue = 5.0 * scale / 10.0;
                else if (normScale > 2.0)
                    dValue = 4.0 * scale / 10.0;
                else if (normScale > 1.0)
                    dValue = 2.0 * scale / 10.0;

                // The step chosen above is scale when normScale exceeds 5, then 0.5, 0.4 or 0.2 of
                // scale above 4, 2 or 1, and 1.0 otherwise; normScale 3 with scale 100 gives 40.
                if (double.IsNaN(dValue))
                    return false;

                double delta = to - from;
                if (double.IsNaN(delta) || delta <= 0.0)
                    return false;

                //
                // if scale is > then range we take a smaller one.
                // e.g. 450..470 normalize to: 4.5 and dValue= 5, 
                // so I take a smaller value here.
                //
                if (dValue > delta)
                {
                    // A span of 20 with step 100 gives step 10.
                    while (dValue > delta)
                        dValue = dValue / 10.0;
                }
            }

            //
            // round to the next digits so that the tic values are "correct".
            // 
            int digits = 6;
            // Rounding digits follow the step size: for step 0.05, Log10 ≈ -1.3 truncates to -1,
            // so decimals is -2 and digits is 4; step 1000 gives digits 0; steps of 100000 or more
            // get 8.
            int decimals = ((int) Math.Log10(dValue)) - 1;
            if (decimals > 3)
            {
                //
                // big values, so only 1 decimal for fraction part needed.
                // Example from..to: 55005.4070536590..70000.4070536590, dValue = 1000
                //
                digits = 8;
            }
            else
            {
                //
                // compute amount of digits:
                //
                digits = Math.Max(0, (-decimals) + 2);
            }

            // clamp to avoid max range exception..
            digits = Math.Min(15, digits);

            //
            // create "nice" range-border tick values
            //
            var ticksByList = new LinkedList<double>();
            // The walk starts at the smallest multiple of the step at or above to, passed through
            // float; to 47 with step 20 starts at 60.
            double calcVal = (float) (dValue * Math.Ceiling(to / dValue));
            ticksByList.AddLast(calcVal);

            double offset = forceZero ? 0.0 : from;
            // Each step down is rounded to digits so error does not build up, and it is snapped to
            // offset when within 1e-5 of a step. The walk ends below offset, on NaN, or once more
            // than 80 entries are collected.
            while (ticksByList.Count <= 80)
            {
                calcVal = Math.Round(calcVal, digits) - dValue;
                if (double.IsNaN(calcVal))
                    break;

                if (Math.Abs(calcVal - offset) < 0.00001 * Math.Abs(dValue))
                {
                    calcVal = offset;
                }

                if (calcVal < offset)
                    break;

                ticksByList.AddLast(calcVal);

                if (forceZero)
                    ticksByList.AddLast(-calcVal);
            }

            // A mirrored range gets 0; otherwise from is added when the walk did not land on it.
            if (forceZero)
            {
                ticksByList.AddLast(0.0);
            }
            else if (!ticksByList.Contains(offset))
            {
                ticksByList.AddLast(offset);
            }

            //
            // sort the values and condition them in range..
            //
            var sortList = new List<double>(ticksByList);
            // After sorting, values past the bounds are clamped onto them and Distinct drops the
            // duplicates this creates. With fixedDelta 20 on 3..47 and forceZero false, the walk
            // yields 60, 40, 20, stops at 0 and adds 3, so the result is 3, 20, 40, 47.
            sortList.Sort(delegate(double a, double b) { return a > b ? 1 : (a < b ? -1 : 0); });
            int count = sortList.Count;
            for (int i = 0; i < count; i++)
            {
                double d = sortList[i];
                if (d < from)
                    sortList[i] = from;
                if (d > to)
                    sortList[i] = to;
            }

            var distinct = sortList.Distinct();
            pValues = distinct.Select(d => d + takeInCount).ToArray();


            actualDelta = dValue;
            return true;
        }

        #endregion

        #region Logarithmic

        /// <summary>
        /// Negative bounds are clamped to 0. With pwr10Only, only multiples from LOG_1 inside the
        /// range remain; otherwise ticks are clamped onto the bounds.
        /// </summary>
        private static bool CreateLogTickValues(double dFrom, double dTo, bool pwr10Only, out double[] pValues)
        {
            pValues = null;

            if (double.IsNaN(dFrom))
                return false;
            if (double.IsNaN(dTo))
                return false;

            //
            // normalize the values:
            //
            double from = dFrom;
            double to = dTo;
            if (to < from)
            {
                from = dTo;
                to = dFrom;
            }

            if (from < 0)
                from = 0;
            if (to < 0)
                to = 0;

            if (Rounding.IsEqual(from, to))
            {
                pValues = new double[] {from};
                return true;
            }

            int maxNodes = 15;
            // 1..1000 covers 3 decades, so v is 15/3 = 5 and LOG_3 is used; 1..1e8 gives 1.875 and
            // LOG_1; a zero from gives 15 and LOG_6.
            double v = pwr10Only ? 1.0 : Rounding.IsZero(from) ? maxNodes : maxNodes / Math.Log10(to / from);
            double[] steps = null;
            if (2 > v)
                steps = LOG_1;
            else if (3 > v)
                steps = LOG_2;
            else if (6 > v)
                steps = LOG_3;
            else
                steps = LOG_6;

            //
            // ok, now try to compute min/max values based
            //
            if (null == steps)
                return false;

            bool negative = false;
            if (Math.Abs(from) > Math.Abs(to))
            {
                double f = from;
                from = -to;
                to = -f;
                negative = true;
            }

            //
            // value is now between 0-.1 and 1-10 (including 1, excluding 10.)
            //
            var nodes = new LinkedList<double>();
            // The two empty loops leave nPwr at the smallest power of ten not below nRange: 350
            // gives 1000 and 0.05 gives 0.1.
            double nRange = negative ? -from : to;
            double nPwr = 1.0;
            for (; nPwr > nRange; nPwr = nPwr / 10.0)
            {
            }

            for (; nPwr < nRange; nPwr = nPwr * 10.0)
            {
            }

            //
            // if from is zero - that's not good for raster points - lets take a non-zero from.
            if (Rounding.IsZero(from))
            {
                if (to > 10000)
                    from = 0.1f;
                else if (to > 1000)
                    from = 0.01f;
                else if (to > 100)
                    from = 0.001f;
                else
                    from = 0.0001f;
            }

            //
            // using steps, create the rasterpoints..
            //
            int count = maxNodes * 2;
            // For each decade this emits every multiplier times nPwr and then drops nPwr by ten:
            // LOG_3 from 1000 yields 1000, 2000, 5000, 100, 200, 500 and so on. It stops after 31
            // nodes or when nPwr underflows to 0. AddFirst leaves the list unsorted, so it is
            // sorted next.
            int c = 0;
            do
            {
                double add = steps[c] * nPwr;
                nodes.AddFirst(add);
                if (nodes.Count > count)
                    break;

                if ((++c) > steps.Length - 1)
                {
                    c = 0;
                    nPwr = nPwr / 10.0;
                }
            } while (nPwr != 0.0);

            //
            // convert to array
            //
            var sorted = new List<double>(nodes);
            sorted.Sort();

            //
            // remove those out of range
            //
            if (pwr10Only)
            {
                // Out-of-range values are removed one at a time, rescanning from the start after
                // each removal.
                while (true)
                {
                    int idx = -1;
                    for (int i = 0; i < sorted.Count; i++)
                    {
                        if (sorted[i] < from || sorted[i] > to)
                        {
                            idx = i; // remove it.
                            break;
                        }
                    }

                    if (idx < 0)
                        break;

                    sorted.RemoveAt(idx);
                }
            }
            else
            {
                // Clamping turns the bounds themselves into ticks whenever nodes lie beyond them.
                for (int i = 0; i < sorted.Count; i++)
                {
                    if (sorted[i] < from)
                        sorted[i] = from;
                    if (sorted[i] > to)
                        sorted[i] = to;
                }
            }

            var distinct = sorted.Distinct();
            pValues = distinct.ToArray();
            return true;
        }

        #endregion

        #region ConvertToFloat

        private static float[] ToSingleArray(double[] arr)
        {
            // if no values are there, exit.
            int len = (null != arr) ? arr.Length : 0;
            // Null or empty input gives an empty array, not null.
            if (len <= 0)
                return new float[] { };

            var sArr = new float[len];
            for (int i = 0; i < len; i++)
                sArr[i] = (float) arr[i];

            return sArr;
        }

        #endregion

        /// <summary>
        /// This returns false only when the first computation fails.
        /// </summary>
        public static bool CreateLinear(float from, float to, out float[] ticks)
        {
            ticks = null;
            double[] values;
            double steps;
            if (!CreateLinTickValues(from, to, 0.0, out values, out steps))
                return false;

            double[] current = values;
            double preferredMin = steps / 2.0;
            // With three or fewer ticks the step is halved until there are more than three or a
            // call fails. With more than ten it is doubled in the same way. The doubling pass runs
            // second, so it can act on a halved result.
            while (preferredMin > 0 && current.Length <= 3)
            {
                double[] temp;
                double curActual;
                if (!CreateLinTickValues(from, to, preferredMin, out temp, out curActual))
                    break;

                current = temp;
                preferredMin = curActual / 2.0;
            }

            double preferredMax = steps * 2.0;
            while (preferredMax > 0 && current.Length > 10)
            {
                double[] tempMax;
                double tickCurrentMax;
                if (!CreateLinTickValues(from, to, preferredMax, out tempMax, out tickCurrentMax))
                    break;
                current = tempMax;
                preferredMax = tickCurrentMax * 2.0;
            }

            ticks = ToSingleArray(current);
            return true;
        }

        public static bool CreateLogarithmic(float from, float to, bool pwr10Only, out float[] ticks)
        {
            ticks = null;
            double[] values;
            if (!CreateLogTickValues(from, to, pwr10Only, out values))
                return false;

            ticks = ToSingleArray(values);
            return true;
        }

        /// <summary>
        /// This returns the shared static array itself, so a caller that writes into it changes
        /// what later calls return.
        /// </summary>
        public static float[] GetNormalizedLinear(bool skipZero)
        {
            return skipZero ? NORM_1 : NORM_0;
        }
    }
}
