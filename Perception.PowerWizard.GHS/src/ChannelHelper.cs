/*
 * Works out which measurement spans a set of channels share, and snaps a requested span onto that
 * shared list. Each channel's span list is intersected in turn with the running result. Two spans
 * match when they differ by no more than a percentage of the earlier value. ClipToListValue then
 * picks the entry at or below the request.
 */
using System;
using System.Collections.Generic;
using Perception.Core.Numerics;
using Perception.Core.Diagnostics;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard
{
    internal abstract class ChannelHelper
    {
        /// <summary>
        /// Spans within 5 percent of each other count as the same span, so 10 and 10.4 match while
        /// 10 and 10.6 do not.
        /// </summary>
        private const int ALLOWED_SPAN_DIFFERENCE_PERCENTAGE = 5;

        /// <summary>
        /// helper to clip/round a requested span to one that is available
        /// </summary>
        /// <param name="requested_span">Span that you wish to use</param>
        /// <param name="channels">List of channels would can use</param>
        /// <returns>Span from the list of avaialble choices that is smaller then the requested span</returns>
        internal static double ClipSpanToAvailble(double requested_span, IReadOnlyList<IPWChannel> channels)
        {
            // Only voltage spans are considered; channels that are not voltage channels add
            // nothing to the intersection.
            return ClipToListValue(requested_span, GetOverlappingVoltageSpans(channels));
        }

       internal static IReadOnlyList<double> GetOverlappingCurrentSpans(IReadOnlyList<IPWChannel> channels)
        {
            if (channels == null)
            {
                return null;
            }

            // Stays null until the first current channel with spans supplies a list, which becomes
            // the seed as is. Other channels give a null list and are skipped, so the result is
            // null when no channel contributes.
            IReadOnlyList<double> spans = null;

            foreach (var channel in channels)
            {
                var ch = channel as IPWCurrentChannel;
                var availableSpans = ch?.AvailableSpans;
                spans = GetOverlappingValues(spans, availableSpans, ALLOWED_SPAN_DIFFERENCE_PERCENTAGE);              
            }

            return spans;
        }

        internal static IReadOnlyList<double> GetOverlappingVoltageSpans(IReadOnlyList<IPWChannel> channels)
        {
            if (channels == null)
            {
                return null;
            }

            // Same accumulation as for current spans, but over voltage channels.
            IReadOnlyList<double> spans = null;

            foreach (var channel in channels)
            {
                var ch = channel as IPWVoltageChannel;
                var availableSpans = ch?.AvailableSpans;
                spans = GetOverlappingValues(spans, availableSpans, ALLOWED_SPAN_DIFFERENCE_PERCENTAGE);
            }

            return spans;
        }

        internal static double ClipToListValue(double value, IReadOnlyList<double> availableValues)
        {
            if (availableValues == null)
            {
                return value;
            }

            // NaN marks that no entry has been taken yet, so the first entry is always accepted as
            // a fallback.
            double roundedVal = Double.NaN;

            if(availableValues.Count > 0)
            {
                foreach(var item in availableValues)
                {
                    // Later qualifying entries overwrite earlier ones, so for an ascending list
                    // the largest entry not above the value wins. For example, 4 in [1, 2, 5, 10]
                    // gives 2, while 0.5 gives 1 because no entry is smaller.
                    if (item <= value || DoubleCompare(item, value) || double.IsNaN(roundedVal))
                    {
                        roundedVal = item;
                    }
                }
            }
            else
            {
                // An empty list leaves the value unchanged, just as a null list does.
                roundedVal = value;
            }

            return roundedVal;
        }

        private static bool DoubleCompare(double d1, double d2)
        {
            // Tolerance is relative to d1, for example 0.0001 when d1 is 10; a zero d1 gets an
            // absolute 0.00001 instead.
            double epsilon = 0.00001 * Math.Abs(d1);

            if(epsilon == 0.0)
            {
                epsilon = 0.00001;
            }

            return FloatCompare.Compare(d1, d2, epsilon) == 0;
        }

        private static bool DoubleComparePercentage(double d1, double d2, double allowedPercentageDifference)
        {
            // With 5 percent and d1 of 20 the tolerance is 1.0; a zero percentage falls back to
            // one percent of d1.
            double onepercent = d1 / 100.0;
            double epsilon = onepercent * allowedPercentageDifference;

            if (epsilon == 0.0)
            {
                epsilon = onepercent;
            }

            return FloatCompare.Compare(d1, d2, epsilon) == 0;
        }

        internal static IReadOnlyList<double> GetOverlappingValues(IReadOnlyList<double> firstValues, IReadOnlyList<double> secondValues, double allowedPercentageDifference)
        {
            if(firstValues == null)
            {
                // A null side means no constraint, so the other list is returned unchanged.
                return secondValues;
            }

            if(secondValues == null)
            {
                return firstValues;
            }

            List<double> retVal = new List<double>();

            foreach(double item in firstValues)
            {
                // Kept values come from the first list, and a value close to one already kept is
                // dropped. So first [10, 10.2, 20] with second [10.3] gives [10].
                if(ItemPresentInList(item, secondValues, allowedPercentageDifference) && ItemPresentInList(item, retVal, allowedPercentageDifference) == false)
                {
                    retVal.Add(item);
                }
            }

            return retVal;
        }

        private static bool ItemPresentInList(double item, IReadOnlyList<double> values, double allowedPercentageDifference)
        {
            if(values == null)
            {
                return false;
            }

            foreach(double itemInList in values)
            {
                // Tolerance is taken from item, not from the list entry, so matching is not
                // symmetric.
                if(DoubleComparePercentage(item, itemInList, allowedPercentageDifference))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
