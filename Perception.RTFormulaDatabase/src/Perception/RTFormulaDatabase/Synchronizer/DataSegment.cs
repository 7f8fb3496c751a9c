using System;
using System.Collections.Generic;
using System.Linq;
using Perception.Win32;

namespace Perception.RTFormulaDatabase.Synchronizer
{
    public class DataSegment
    {
        public void DisplayRange(out double DisplayFrom, out double DisplayTo)
        {
            DisplayFrom = 0;
            DisplayTo = 0;
            // An empty segment reports 0 to 0.
            if (m_Data.Count == 0)
                return;
            DisplayFrom = m_Data[0].DisplayFrom;
            DisplayTo = m_Data[0].DisplayTo;
            // A reversed range (from > to) is widened in its own direction, so the union keeps its
            // orientation.
            bool reverse = DisplayFrom > DisplayTo;
            for (int i = 1; i < m_Data.Count; i++)
            {
                if (reverse)
                {
                    DisplayFrom = Math.Max(DisplayFrom, m_Data[i].DisplayFrom);
                    DisplayTo = Math.Min(DisplayTo, m_Data[i].DisplayTo);
                }
                else
                {
                    DisplayFrom = Math.Min(DisplayFrom, m_Data[i].DisplayFrom);
                    DisplayTo = Math.Max(DisplayTo, m_Data[i].DisplayTo);
                }
            }
        }

        public double DisplayFrom
        {
            get
            {
                double retVal;
                double dummy;
                DisplayRange(out retVal, out dummy);
                return retVal;
            }
        }
        public double DisplayTo
        {
            get
            {
                double retVal;
                double dummy;
                DisplayRange(out dummy,out retVal);
                return retVal;
            }
        }


        class PartialSegmentData
        {
            internal double[] Data;
            internal double DisplayTo;
            internal double DisplayFrom;

            internal Section Section { get; private set; }
            private int OffsetToFirstSample { get; set; }
            internal PartialSegmentData(double start, double xstep, double displayFrom, double displayTo, double[] data, int firstSample, double[] triggerTimes)
            {
                OffsetToFirstSample = firstSample;
                Data = data;
                // The start moves forward by the skipped samples, while the end stays at the last
                // sample, start + (length - 1) * xstep. With start 9, step 0.5, 4 samples and 3
                // skipped, this gives 10.5 to 10.5.
                Section = new Section(start + firstSample * xstep, start + (data.Length - 1) * xstep, triggerTimes);
                DisplayFrom = displayFrom;
                DisplayTo = displayTo;
            }
            internal double this[int index]
            {
                get { return Data[index + OffsetToFirstSample]; }
            }
            internal int Count
            {
                // Clamped to zero in case the skip is larger than the chunk.
                get { return Math.Max(0, Data.Length - OffsetToFirstSample); }
            }
            internal void Copy(int offset, double[] destination, int destinationIndex, int length)
            {
                Array.Copy(Data, offset + OffsetToFirstSample, destination, destinationIndex, length);
            }
            internal int TriggerTimesCount
            {
                get { return Section.TriggerTimes.Length; }
            }
            internal double[] TriggerTimes
            {
                get { return Section.TriggerTimes; }
            }
        }

        List<PartialSegmentData> m_Data = new List<PartialSegmentData>();
        int m_Count = 0;
        double m_XStep;

        public DataSegment(double start, double displayFrom, double displayTo, double[] data, double xstep, double[] triggers)
        {
            // The first chunk's step is kept as the segment step. Steps passed with later chunks
            // are used only for their own sections.
            m_XStep = xstep;
            AddData(start, xstep, displayFrom, displayTo, data, triggers);
        }

        public double[] CopySamples()
        {
            return CopySamples(0);
        }

        public double[] CopySamples(int offset)
        {
            return CopySamples(offset, m_Count - offset);
        }
        public double[] CopySamples(int offset, int count)
        {
            // The count is clipped to the samples left after offset. An offset past the end gives
            // an empty array, never a negative size.
            count = Math.Min(count, m_Count - offset);
            count = Math.Max(0, count);
            int index = 0;
            double[] retVal = new double[count];
            foreach (PartialSegmentData element in m_Data)
            {
                int partialCount = element.Count;
                // Walks the chunks and turns the global offset into an offset local to one chunk.
                // After the first copy, later chunks start at 0.
                if (offset < partialCount)
                {
                    int countdif = Math.Min(count - index, partialCount - offset);
                    element.Copy(offset, retVal, index, countdif);
                    index += countdif;
                    offset = 0;
                }
                else
                    offset -= element.Count;
            }
            return retVal;
        }

        public double[] CopyTriggerTimes()
        {
            // The lazy trigger sequence is materialized, so the result does not change when chunks
            // are added later.
            double[] t = TriggerTimes.ToArray();
            int count = t.Length;
            double[] retVal = new double[count];
            Array.Copy(t, retVal, count);
            return retVal;
        }

        public Section Section
        {
            get
            {
                // Trigger times come only from the last chunk. An empty segment gets an inverted
                // range from MaxValue to MinValue.
                if (m_Data.Count > 0)
                    return new Section(m_Data.First().Section.Start, m_Data.Last().Section.End,m_Data.Last().Section.TriggerTimes);
                else
                    return new Section(double.MaxValue, double.MinValue, null);
            }
        }

        public IEnumerable<double> TriggerTimes
        {
            get
            {
                foreach (PartialSegmentData data in m_Data)
                {
                    for (int i = 0; i < data.TriggerTimesCount; i++)
                        yield return data.TriggerTimes[i];
                }
            }
        }

        public int Count
        {
            get { return m_Count; }
        }
        public bool Valid
        {
            get { return Section.Valid; }
        }
        public double XStep
        {
            get { return m_XStep; }
        } 
        /// <summary>
        /// A linear walk over the chunks using their post-overlap counts. An index past the last
        /// sample throws.
        /// </summary>
        internal double this[int index]
        {
            get 
            {
                foreach (PartialSegmentData element in m_Data)
                {
                    if (index < element.Count)
                        return element[index];
                    index -= element.Count;
                }
                throw new IndexOutOfRangeException();
            }
        }
        public void AddData(double start,double xstep, double displayFrom, double displayTo, double[] data, double[] triggerTimes)
        {
            // The first chunk has nothing before it, so its offset is 0 and every sample is kept.
            int Offset = GetOffset(start);
            if (Offset < 0)
            {
                // UNEXPECTED, PROGRAM IS IN WRONG STATE
                percLib32.PERC_ASSERT_FAILURE_MSG("DataSegment: trying to add data which is not consecutive, offset=" + Offset.ToString());
                // Falls back to keeping every sample of the new chunk.
                Offset = 0;
            }
            // Only the samples past the overlap add to the segment's count.
            m_Count += data.Length - Offset;
            m_Data.Add(new PartialSegmentData(start,xstep, displayFrom, displayTo, data,Offset,triggerTimes));
        }

        public bool IsContinuous(Section newSection, double xstep)
        {
            if (m_Data.Count == 0)
                return false;
            // The step sizes are compared with a tolerance because exact double equality would
            // reject equal steps that differ only by rounding.
            return (Math.Abs(xstep - m_XStep) < 1e-12) && m_Data.Last().Section.IsContinuous(newSection, xstep);
        }

        
        private int GetOffset(double startOfNewSection)
        {
            if (m_Data.Count == 0)
                return 0;
            // Overlap with the last chunk in samples: its end plus one step, minus the new start,
            // floored at zero. With end 10, step 0.5 and a new start of 9, that is 1.5, so 3
            // samples are skipped.
            double timeDif = Math.Max(0,m_Data.Last().Section.End + m_XStep - startOfNewSection);
            // The cast truncates toward zero, so a partial step of overlap is not counted as a
            // skipped sample.
            return (int)(timeDif / m_XStep);
        }
    }
}
