using System;
using System.Globalization;

namespace Perception.RTFormulaDatabase.Synchronizer
{
    /// <summary>
    /// A time span from Start to End in seconds, with the trigger times inside it. A reset section has NaN
    /// for both ends.
    /// </summary>
    public class Section
    {
        public Section(double start, double end)
            : this(start, end, null)
        {
        }

        public Section(double start, double end, double[] triggerTimes)
        {
            Start = start;
            End = end;
            TriggerTimes = triggerTimes ?? new double[0];
        }

        public double Start { get; private set; }
        public double End { get; private set; }
        public double[] TriggerTimes { get; private set; }

        /// <summary>Both ends are numbers and the span is not reversed.</summary>
        public bool Valid
        {
            get { return !double.IsNaN(Start) && !double.IsNaN(End) && Start <= End; }
        }

        /// <summary>The next section starts within one step after this one's end, and not before this one's start.</summary>
        public bool IsContinuous(Section next, double xstep)
        {
            if (next == null || !Valid)
                return false;
            return next.Start >= Start && next.Start <= End + xstep * (1 + 1e-6);
        }

        /// <summary>
        /// Extends this section to the end of the next one. Unless a gap is bridged, a next section that does
        /// not continue this one also moves the start to its own.
        /// </summary>
        public void Continue(Section next, double sampleInterval, bool bridgeGap)
        {
            if (!bridgeGap && !IsContinuous(next, sampleInterval))
                Start = next.Start;
            End = Math.Max(End, next.End);
        }

        /// <summary>Marks the section as used: both ends become NaN.</summary>
        public void Reset()
        {
            Start = double.NaN;
            End = double.NaN;
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "[{0}, {1}]", Start, End);
        }
    }
}
