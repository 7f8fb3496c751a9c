using System;
using System.Linq;

namespace Perception.PowerWizard.Data.DataHandling.Averaging
{
    // Updates a set should have each step only once unless the underlying set is changed
    internal class AveragerUpdateCheck
    {
        // Make sure the same averaging window is never returned twice
        private double _lastEventEnd = double.NaN;

        public void Reset()
        {
            _lastEventEnd = double.NaN;
        }

        /// <summary>
        /// Returns true and updates start and end only for a new, non-empty window that begins at
        /// or after the end of the last one delivered.
        /// </summary>
        public bool NewTimeFrame(AveragingAlgorithm algorithm, ref double start, ref double end)
        {
            double averagerStart = start;
            double averagerEnd = end;

            // When the last delivered end is later than the new start, the search starts from that
            // end.
            if(!double.IsNaN(_lastEventEnd))
            {
                // Start at the end of last event if the parameters have become smaller
                averagerStart = Math.Min(_lastEventEnd, averagerStart);
            }

            // Call algorithm to update times
            algorithm.AdjustTimes(ref averagerStart, ref averagerEnd);

            // Override lastEventEnd if the requested end has moved back before it.
            if(!double.IsNaN(_lastEventEnd) && end < _lastEventEnd)
                _lastEventEnd = averagerStart;

            // If event doesn't have any length, return false
            if (averagerStart == averagerEnd)
                return false;

            // Is the time frame starting in an area we've already checked out
            if (!double.IsNaN(_lastEventEnd) && averagerStart < _lastEventEnd)
                return false;

            // Remembers where this delivery ended so the next call cannot return the same window
            // again.
            _lastEventEnd = averagerEnd;
            start = averagerStart;
            end   = averagerEnd;

            return true;
        }
    }
}
