/*
 * Turns a subclass's 1-based Waveform(first, count) sample source into an IDataSegment. The sample
 * count and interval come from the start, end and frequency fields. The x range, the min/max
 * reduction and the sample times are built from those fields plus the samples the subclass
 * returns.
 */
using System.Linq;
using RecordingInterface;

namespace Perception.FormulaDatabase.FunctionSupport
{
    /// <summary>A stretch of a generated waveform: from m_dStartTime to m_dEndTime at m_iSamplingFreq samples per second.</summary>
    public abstract class GenerationDataSegmentBase : IDataSegment
    {
        protected double m_dStartTime;
        protected double m_dEndTime;
        protected double m_iSamplingFreq;

        protected GenerationDataSegmentBase(double aStartTime, double aEndTime, double aSamplingFreq)
        {
            m_dStartTime = aStartTime;
            m_dEndTime = aEndTime;
            m_iSamplingFreq = aSamplingFreq;
        }

        public abstract void DisplayRange(out double displayFrom, out double displayTo);

        public double StartTime { get { return m_dStartTime; } }

        public double SampleInterval { get { return 1.0 / m_iSamplingFreq; } }

        protected abstract void Waveform(int FirstSample, int ResultCount, out object Data);

        double IDataSegment.Start { get { return m_dStartTime; } }

        double IDataSegment.SampleInterval { get { return 1.0 / m_iSamplingFreq; } }

        /// <summary>
        /// Truncates the span times the rate: start 0 and end 1.0005 s at 1000 per second give 1000
        /// samples.
        /// </summary>
        int IDataSegment.NumberOfSamples { get { return (int)((m_dEndTime - m_dStartTime) * m_iSamplingFreq); } }

        void IDataSegment.Waveform(int FirstSample, int ResultCount, out object Data)
        {
            Waveform(FirstSample, ResultCount, out Data);
        }

        SegmentRelation IDataSegment.RelationToPrevious { get { return SegmentRelation.SEG_REL_NONE; } }

        void IDataSegment.XRange(out double xFrom, out double xTo, out double xStep, out int numberOfSamples)
        {
            IDataSegment segment = this;
            numberOfSamples = segment.NumberOfSamples;
            xStep = segment.SampleInterval;
            xFrom = m_dStartTime;
            // Ends at the last sample's time, not at the segment end: 1000 samples of 0.001 s from
            // 0 give xTo 0.999.
            xTo = m_dStartTime + (numberOfSamples - 1) * xStep;
        }

        /// <summary>The minimum and maximum of each group of `reduction` generated samples.</summary>
        void IDataSegment.Waveform(DataSourceResultType ResultType, int FirstSample, int ResultCount, int reduction, out object Data)
        {
            object samples;
            // Reads reduction samples per result: ResultCount 3 with reduction 10 asks for 30
            // samples, grouped as array items 0–9, 10–19 and 20–29.
            Waveform(FirstSample, ResultCount * reduction, out samples);
            double[] values = (double[])samples;
            var minMax = new double[2, ResultCount];
            for (int i = 0; i < ResultCount; i++)
            {
                // A group past the end of what the subclass returned is empty, and NaN is used
                // instead so Min and Max do not throw; row 0 gets the minimum and row 1 the
                // maximum.
                var group = values.Skip(i * reduction).Take(reduction).DefaultIfEmpty(double.NaN).ToArray();
                minMax[0, i] = group.Min();
                minMax[1, i] = group.Max();
            }
            Data = minMax;
        }

        /// <summary>The generated samples with their times (one value per sample, reduction 1).</summary>
        void IDataSegment.WaveformWithTimes(DataSourceResultType ResultType, int FirstSample, int ResultCount, int reduction, out object Data, out object Times)
        {
            Waveform(FirstSample, ResultCount, out Data);
            double interval = 1.0 / m_iSamplingFreq;
            // FirstSample is 1-based, so sample 1 gets m_dStartTime; there is one time per
            // returned sample, and ResultType and reduction are not used.
            Times = Enumerable.Range(FirstSample - 1, ((double[])Data).Length).Select(i => m_dStartTime + i * interval).ToArray();
        }
    }
}
