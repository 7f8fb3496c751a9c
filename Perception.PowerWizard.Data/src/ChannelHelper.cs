/*
 * Finds the span values that all channels of one kind share and snaps a requested span onto that
 * shared list. Each channel's list is folded into a running overlap by GetOverlappingValues, which
 * treats two values as equal when they differ by no more than a percentage of the first.
 * ClipToListValue then picks an entry for the requested value. A null or empty overlap leaves the
 * requested value unchanged.
 */
using System;
using System.Collections.Generic;
using Perception.Core.Numerics;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard
{
    internal abstract class ChannelHelper
    {
        internal static double ClipSpanToAvailble(double requested_span, IReadOnlyList<IPWChannel> channels)
        {
            // Non-voltage channels add nothing; if no channel is a voltage channel the overlap is
            // null and requested_span comes back as is.
            var available = GetOverlappingVoltageSpans(channels);

            return ClipToListValue(requested_span, available);
        }

        /// <summary>
        /// With 5 percent, a span of 10 gets a tolerance of 0.5 when spans are matched.
        /// </summary>
        private const int ALLOWED_SPAN_DIFFERENCE_PERCENTAGE = 5;

        internal static IReadOnlyList<double> GetOverlappingCurrentSpans(IReadOnlyList<IPWChannel> channels)
        {
            if (channels == null) return null;

            // Starts as null so the first current channel's list becomes the seed; other channels
            // yield null spans, which leave the overlap unchanged, so an empty list or one without
            // current channels returns null.
            IReadOnlyList<double> overlapping = null;
            foreach (var channel in channels)
            {
                IReadOnlyList<double> spans = (channel as IPWCurrentChannel)?.AvailableSpans; 
                overlapping = GetOverlappingValues(overlapping, spans, ALLOWED_SPAN_DIFFERENCE_PERCENTAGE);
            }
            return overlapping;
        }

        internal static IReadOnlyList<double> GetOverlappingVoltageSpans(IReadOnlyList<IPWChannel> channels)
        {
            if (channels == null) return null;

            IReadOnlyList<double> overlapping = null;
            foreach (var channel in channels)
            {
                IReadOnlyList<double> spans = (channel as IPWVoltageChannel)?.AvailableSpans;
                overlapping = GetOverlappingValues(overlapping, spans, ALLOWED_SPAN_DIFFERENCE_PERCENTAGE);
            }
            return overlapping;
        }

        internal static double ClipToListValue(double value, IReadOnlyList<double> availableValues)
        {
            if (availableValues == null)
            {
                return value;
            }

            double result = double.NaN;
            if (availableValues.Count > 0)
            {
                foreach (double span in availableValues)
                {
                    // A later entry at or below value replaces an earlier one, so the result is
                    // the last such entry in list order; with [1, 2, 5, 10] and value 4 it is 2.
                    if (span <= value || DoubleCompare(span, value)) 
                    {
                        // wenn mehrere werte kleiner als der Wert sind, nimm den größten von denen.
                        result = span;
                    } else if (double.IsNaN(result)) {

                        // An entry above value is taken only while nothing at or below it has been
                        // seen, so with [1, 2, 5] and value 0.5 the result is 1.
                        result = span;                        
                    }
                }
            }
            else
            {
                result = value;
            }

            return result;
        }

        private static bool DoubleCompare(double d1, double d2)
        {
            // Tolerance is 0.00001 times the size of d1, e.g. 0.0001 for 10, with 0.00001 as the
            // floor when d1 is zero.
            double value = 0.00001 * Math.Abs(d1);
            if (value == 0) value = 0.00001;
            return FloatCompare.Compare(d1, d2, value) == 0;
        }

        private static bool DoubleComparePercentage(double d1, double d2, double allowedPercentageDifference)
        {
            double valueInPercent = d1 / 100;
            double value = valueInPercent * allowedPercentageDifference;
            // A zero percentage falls back to one percent of d1, e.g. 0.1 for d1 = 10; when d1 is
            // zero the tolerance stays zero.
            if (value == 0) value = valueInPercent;
            return FloatCompare.Compare(d1, d2, value) == 0;
        }

        internal static IReadOnlyList<double> GetOverlappingValues(IReadOnlyList<double> firstValues, IReadOnlyList<double> secondValues, double allowedPercentageDifference)
        {
            // A null list means no restriction yet, so the other list is returned as is.
            if (firstValues == null) return secondValues;
            if (secondValues == null) return firstValues;

            List<double> result = new List<double>();
            foreach (double firstVal in firstValues)
            {
                // Kept values come from the first list in its order, with near-duplicates dropped;
                // with 5 percent, [10, 20] against [10.3, 50] gives [10].
                if (ItemPresentInList(firstVal, secondValues, allowedPercentageDifference) && !ItemPresentInList(firstVal, result, allowedPercentageDifference))
                {
                    result.Add(firstVal);
                }
            }
            return result;
        }

        private static bool ItemPresentInList(double item, IReadOnlyList<double> values, double allowedPercentageDifference)
        {
            if (values == null) return false;

            foreach (double val in values)
            {
                if (DoubleComparePercentage(item, val, allowedPercentageDifference))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
