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

        int IDataSegment.NumberOfSamples { get { return (int)((m_dEndTime - m_dStartTime) * m_iSamplingFreq); } }

        void IDataSegment.Waveform(int FirstSample, int ResultCount, out object Data)
        {
            Waveform(FirstSample, ResultCount, out Data);
        }
    }
}
