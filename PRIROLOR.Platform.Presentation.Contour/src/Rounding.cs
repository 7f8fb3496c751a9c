/*
 * Rounds axis values and ranges to round numbers for plotting. MakeNiceLin2 steps linear values to
 * the next or previous mantissa in the niceValues table, with an option for stepping across zero.
 * MakeNiceLog steps by whole mantissa units within a decade. The Round*Range methods pick axis end
 * points: decade ranges for magnitude axes, power-of-ten steps for linear ranges, and a fixed ±200
 * or a linear range for phase.
 */
using System;
using System.Linq;

namespace PRIROLOR.Platform.Presentation.Contour
{
    public static class Rounding
    {
        /// <summary>
        /// Lookup table for stepping a mantissa; 0.9 lets a step down from 1 stay below the decade,
        /// and 10 lets a step up reach the next decade.
        /// </summary>
        private static readonly float[] niceValues = new float[] { 0.9f, 1f, 2f, 3f, 4f, 5f, 6f, 7f, 8f, 9f, 10 };

        public static bool IsEqual(double d1, double d2)
        {
            return IsZero(d1 - d2);
        }

        public static bool IsZero(double d)
        {
            // True only when |d| is below the smallest positive double, so it works as an exact
            // test for zero.
            return Math.Abs(d) < double.Epsilon;
        }

        //
        // Normalize the number d as *10^x
        // saves in m the value of d=m*x
        // Note: |m| <= 10
        //
        public static void Normalize(double d, out double m, out double x) 
        {
            if (d > 0) 
            {
                x = Math.Pow(10, Math.Floor(Math.Log10(d)));
            }
            else if (d < 0)
            {
                x = Math.Pow(10, Math.Floor(Math.Log10(-d)));
            }
            else
            {
                x = 1.0; // do not normalize d=0, set 'x' value to 1 to have a meaningful number
            }
            m = d/x;
            // A mantissa of exactly 1 is pushed to 10 and compensated
            // using our 'x' factor.
            if (m == 1)
            {
                m = 10;
                x = x/10;
            }
        }

        private static float MakeNice(float f, bool log)
        {
            return MakeNice(f, 0, log);
        }

        private static float MakeNice(float f, int inc, bool log)
        {
            if (!log)
            {
                return MakeNiceLin(f, inc);
            }
            return MakeNiceLog(f, inc);
        }

        public static float MakeNiceLin2(float f, int inc, bool flipAroundZero = false)
        {
            if (Single.IsNaN(f))
            {
                return f;
            }
            if (Single.IsInfinity(f))
            {
                return f;
            }

            // IsNice holds for any value whose mantissa has one decimal, so with inc 0 values like
            // 3.7 come back unchanged.
            if ((inc == 0) && IsNice(f))
            {
                return f;
            }

            if (flipAroundZero)
            {
                // Crossing zero: stepping down, values in (0,1] go to 0 and 0 goes to -1; stepping
                // up mirrors this.
                if (inc == -1)
                {
                    if ((f > 0.0f) && (f <= 1))
                    {
                        return 0.0f;
                    }
                    if (f == 0.0f)
                    {
                        return -1;
                    }

                }
                if (inc == 1)
                {
                    if ((f >= -1.0) && (f < 0.0f))
                    {
                        return 0;
                    }
                    if (f == 0.0f)
                    {
                        return 1;
                    }
                }
            }

            // Without flipping, stepping down never goes below 0.
            if ((f <= 0.0f) && !flipAroundZero && (inc == -1))
            {
                return 0.0f;
            }

            // Now get it down to a decent range
            double xs = Math.Abs(f);

            int exponent = xs > 0 ? (int)Math.Floor(Math.Log10(xs)) : 0;

            // Normalize to between 1 and 10, so that we'll know where it is in the world
            double normalized = Math.Round(xs * Math.Pow(10, -exponent), 1);

            // Get us back to the original scale
            double absIncRoundedVal = Math.Pow(10, exponent) * normalized;

            float incRoundedVal = Convert.ToSingle(absIncRoundedVal);

            if (xs > 1.0)
            {
                // Above 1, if rounding the mantissa to one decimal already moves in the requested
                // direction, that value is used, e.g. f=3.76, inc 1 gives 3.8.
                if (((incRoundedVal > xs) && (inc == 1)) || ((incRoundedVal < xs) && (inc == -1)))
                {
                    return f < 0 ? -incRoundedVal : incRoundedVal;
                }
            }
   
            // We'll need to increment if we're not directly on a number
            // Make sure the increments are maintained past 10
            if (normalized >= 10)
            {
                // We need to increment along a straight line, so adjust accordingly.
                normalized /= 10;
                // Keeps the table lookup in range: f=0.996, inc 1 gives normalized 10, which
                // becomes 1.0 at exponent 0, and stepping up gives 2; a lookup above 10 would find
                // nothing.
                exponent++;
            }

            if (f < 0)
            {
                // The table is searched by magnitude, so for negative f the direction is reversed.
                inc *= -1;
            }

            if (inc == -1)
            {
                // E.g. f=3.74, inc -1: normalized 3.7, last value below it is 3, so the result is
                // 3; with inc 1 it is 4.
                normalized = niceValues.LastOrDefault(x => x < normalized);
            }
            if (inc == 1)
            {
                normalized = niceValues.FirstOrDefault(x => x > normalized);
            }

            // A zero here means no table entry qualified, and NaN is returned.
            if (normalized == 0)
            {
                return float.NaN;
            }

            double absRoundedVal =  Math.Pow(10, exponent) * normalized;

            if (f < 0)
            {
                absRoundedVal = -absRoundedVal;
            }

            return Convert.ToSingle(absRoundedVal);
        }

        public static float MakeNiceLin(float f)
        {
            return MakeNiceLin(f, 0);
        }
        
        public static float MakeNiceLin(float f, int inc)
        {
            return MakeNiceLin2(f, inc, false);
        }

        public static bool IsNice(float f)
        {
            if (float.IsNaN(f))
            {
                return false;
            }
            if (float.IsInfinity(f))
            {
                return false;
            }

            float absVal = Math.Abs(f);

            int E = 0;
            if (absVal > 0)
            {
                E = (int)Math.Floor(Math.Log10(absVal));
            }

            // Normalize to between 1 and 10, so that we'll know where it is in the world
            double m = Math.Round(absVal * Math.Pow(10, -E), 1);
            
            // E.g. 3.7 gives true; 3.74 rounds to 3.7 and gives false.
            return Math.Abs(f) == (float)(Math.Pow(10, E) * m);
        }

        public static float MakeNiceLog(float f)
        {
            return MakeNiceLog(f, 0);
        }

        public static float MakeNiceLog(float f, int inc)
        {
            if (float.IsNaN(f))
            {
                return f;
            }
            if (float.IsInfinity(f))
            {
                return f;
            }

            // The result is built from |f|, so it is never negative.
            float absVal = Math.Abs(f);

            int E = 0;
            if (absVal > 0)
            {
                E = (int)Math.Floor(Math.Log10(absVal));
            }
            // The float 0.01f lies just below 0.01, so its Log10 floors to -3; forcing -2 gives it
            // mantissa 1.
            if (absVal == 0.01f)
            {
                E = -2;
            }

            // Normalize to between 1 and 10, so that we'll know where it is in the world
            double m = Math.Round(absVal * Math.Pow(10, -E), 1);

            // E.g. f=37, E=1, m=3.7: stepping up gives 4, so 40; stepping down takes ceil(3.7)-1 =
            // 3, so 30.
            if (inc == 1)
            {
                m = Math.Floor(m) + 1.0;
            }
            if (inc == -1)
            {
                // At the bottom of a decade, such as f=10 with m=1, stepping down gives 0.9 and so
                // 9, not 0.
                if (Math.Ceiling(m) <= 1)
                {
                    m = Math.Ceiling(m) - 0.1;
                }
                else
                {
                    m = Math.Ceiling(m) - 1.0;
                }
            }

            // A tiny positive value replaces a mantissa at or below zero, such as f=0 with inc 0
            // or -1.
            m = m <= 0 ? 0.000000000001 : Math.Pow(10, E) * m;
            return (float)m;
        }

        public static void RoundMagnitudeDecadeRange(double lowValue, double highValue, out double roundedHighValue, out int roundedNumberOfDecades, int defaultMaxNumberOfDecades = 4)
        {
            // A high value at or below zero is treated as 1 so the logarithm below is defined.
            if (highValue <= 0.0)
            {
                highValue = 1.0;
            }
            roundedHighValue = highValue;
            roundedNumberOfDecades = defaultMaxNumberOfDecades;

            double magnitude = Math.Ceiling(Math.Log10(highValue));

            magnitude = Math.Pow(10,magnitude);

            // High is rounded up to 1/5, 1/2 or all of the next power of ten, e.g. 37 gives
            // magnitude 100, and since 37 < 50 the result is 50.
            if (highValue < magnitude/5)
            {
                roundedHighValue = magnitude/5;
            }
            else if (highValue < magnitude/2)
            {
                roundedHighValue = magnitude/2;
                
            }
            else
            {
                roundedHighValue = magnitude;
            }

            if (defaultMaxNumberOfDecades < 1)
            {
                defaultMaxNumberOfDecades = 1;
            }
            roundedNumberOfDecades = defaultMaxNumberOfDecades;

            // Counts the decades down from the rounded high until low is above the floor; e.g. low
            // 3 under 50 passes 0.5 at i=1, giving 2 decades. If it never passes, the maximum is
            // kept.
            for (int i=0; i<defaultMaxNumberOfDecades; ++i)
            {
                if (lowValue > roundedHighValue/Math.Pow(10,i+1))
                {
                    roundedNumberOfDecades = i+1;
                    break;
                }
            }
        }

        public static void RoundLinearBipolarRange(double lowValue, double highValue, out double roundedLowValue, out double roundedHighValue)
        {
            double magnitude;
            double nonZeroMagFactor = 0.0;
            const int numberOfDecades = 8;

            roundedLowValue = lowValue;
            roundedHighValue = highValue;

            // An empty or inverted range is widened by |high|/8 each way (by 1 when high is 0),
            // e.g. 5..5 becomes 4.375..5.625.
            if (lowValue >= highValue)
            {
                nonZeroMagFactor = Math.Abs(highValue)/numberOfDecades;
                if (nonZeroMagFactor == 0.0)
                {
                    nonZeroMagFactor = 1.0;
                }
                highValue = highValue + nonZeroMagFactor;
                lowValue = lowValue - nonZeroMagFactor;
            }

            double interval = highValue - lowValue;

            double maxAbsVal = Math.Max(Math.Abs(highValue), Math.Abs(lowValue));
            double minAbsVal = Math.Min(Math.Abs(highValue), Math.Abs(lowValue));

            bool hAndLvalsAreOppositeSign = (highValue > 0.0 && lowValue < 0.0);
            // True when either end is zero or the ends lie on opposite sides of zero.
            bool hOrLvalIsZero = ((highValue == 0.0) || (lowValue == 0.0)) || hAndLvalsAreOppositeSign;

            // A narrow range far from zero keeps both ends; the step is the largest power of ten
            // not above interval/8, e.g. 100..110 uses step 1 and stays 100..110.
            if ((interval) < 0.25 * minAbsVal && !hOrLvalIsZero)
            {
                nonZeroMagFactor = interval / numberOfDecades;
                nonZeroMagFactor = Math.Floor(Math.Log10(nonZeroMagFactor));
                nonZeroMagFactor = Math.Pow(10, nonZeroMagFactor);

                magnitude = Math.Ceiling(highValue / nonZeroMagFactor);
                roundedHighValue = magnitude * nonZeroMagFactor;

                magnitude = Math.Floor(lowValue / nonZeroMagFactor);
                roundedLowValue = magnitude * nonZeroMagFactor;
            }
            else
            {
                if (!hOrLvalIsZero)
                {
                    // A wide range on one side of zero is anchored at zero; e.g. 3..743 uses step
                    // 10, and 743 rounds up to 750, giving 0..750.
                    nonZeroMagFactor = maxAbsVal / numberOfDecades;
                    nonZeroMagFactor = Math.Floor(Math.Log10(nonZeroMagFactor));
                    nonZeroMagFactor = Math.Pow(10, nonZeroMagFactor);

                    var highVal = Math.Ceiling(maxAbsVal / nonZeroMagFactor);
                    var scaledHighVal = highVal * nonZeroMagFactor;
                    if (Math.Abs(highValue) > Math.Abs(lowValue))
                    {
                        roundedHighValue = scaledHighVal;
                        roundedLowValue = 0.0;
                    }
                    else
                    {
                        roundedHighValue = 0.0;
                        roundedLowValue = -scaledHighVal;
                    }
                }
                else
                {
                    // A range touching or spanning zero rounds each end outward; e.g. -3.2..7.9
                    // has interval 11.1, step 1, and gives -4..8.
                    nonZeroMagFactor = interval / numberOfDecades;
                    nonZeroMagFactor = Math.Floor(Math.Log10(nonZeroMagFactor));
                    nonZeroMagFactor = Math.Pow(10, nonZeroMagFactor);

                    magnitude = Math.Ceiling(highValue / nonZeroMagFactor);
                    roundedHighValue = magnitude * nonZeroMagFactor;

                    magnitude = Math.Floor(lowValue / nonZeroMagFactor);
                    roundedLowValue = magnitude * nonZeroMagFactor;
                }
            }
        }

        public static void RoundPhaseRange(double lowValue, double highValue, out double roundedLowValue, out double roundedHighValue, out double roundedMaxAbsPhase)
        {
            roundedLowValue = lowValue;
            roundedHighValue = highValue;
            // If either end reaches ±160, the fixed range -200..200 is used; otherwise the linear
            // bipolar rounding applies.
            if (lowValue <= -160 || highValue >= 160)
            {
                roundedLowValue = -200;
                roundedHighValue = 200;
                roundedMaxAbsPhase = 200;
            }
            else
            {
                RoundLinearBipolarRange(lowValue, highValue, out roundedLowValue, out roundedHighValue);
                roundedMaxAbsPhase = Math.Max(Math.Abs(roundedLowValue), Math.Abs(roundedHighValue));
            }
        }
    }
}
