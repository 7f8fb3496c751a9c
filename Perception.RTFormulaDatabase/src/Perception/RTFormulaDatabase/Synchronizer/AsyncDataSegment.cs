using System;
using System.Collections.Generic;
using System.Linq;

namespace Perception.RTFormulaDatabase.Synchronizer
{
    /// <summary>
    /// Samples that are not equally spaced, each with its own time (ascending), and the trigger times they
    /// span. Chunks are appended as they arrive.
    /// </summary>
    public class AsyncDataSegment
    {
        private readonly List<double> m_Samples = new List<double>();
        private readonly List<double> m_Times = new List<double>();
        private readonly List<double> m_TriggerTimes = new List<double>();

        public AsyncDataSegment(double displayFrom, double displayTo, double[] data, double[] times, double[] triggerTimes)
        {
            DisplayFrom = displayFrom;
            DisplayTo = displayTo;
            AddData(displayFrom, displayTo, data, times, triggerTimes);
        }

        public double DisplayFrom { get; private set; }
        public double DisplayTo { get; private set; }

        public int Count
        {
            get { return m_Samples.Count; }
        }

        public double[] CopySamples()
        {
            return m_Samples.ToArray();
        }

        /// <summary>At most count samples from offset on.</summary>
        public double[] CopySamples(int offset, int count)
        {
            return m_Samples.Skip(offset).Take(Math.Max(0, count)).ToArray();
        }

        public double[] CopyTimes(int offset = 0)
        {
            return m_Times.Skip(offset).ToArray();
        }

        public double[] CopyTriggerTimes()
        {
            return m_TriggerTimes.ToArray();
        }

        /// <summary>The times follow on after this segment's last sample.</summary>
        public bool IsContinuous(double[] times)
        {
            return m_Times.Count > 0 && times != null && times.Length > 0 && times[0] > m_Times[m_Times.Count - 1];
        }

        /// <summary>Appends the samples later than this segment's last one; earlier ones are already held.</summary>
        public void AddData(double displayFrom, double displayTo, double[] data, double[] times, double[] triggerTimes)
        {
            DisplayFrom = Math.Min(DisplayFrom, displayFrom);
            DisplayTo = Math.Max(DisplayTo, displayTo);
            for (int i = 0; i < data.Length; i++)
            {
                if (m_Times.Count > 0 && times[i] <= m_Times[m_Times.Count - 1])
                    continue;
                m_Samples.Add(data[i]);
                m_Times.Add(times[i]);
            }
            if (triggerTimes != null)
                m_TriggerTimes.AddRange(triggerTimes.Where(t => !m_TriggerTimes.Contains(t)));
        }
    }
}
