// Stand-in for the recording writer COM type library (PNRFRecordingWriter) coclass of IRWContinuousSegment: keeps the
// samples written to it, per channel index; a paused recording takes none.
using System;
using System.Collections.Generic;

namespace PNRFRecordingWriter
{
    public class RWContinuousSegmentClass : IRWContinuousSegment
    {
        private readonly RWRecordingClass m_Recording;
        private readonly Dictionary<int, List<double>> m_Data = new Dictionary<int, List<double>>();

        internal RWContinuousSegmentClass(RWRecordingClass recording)
        {
            m_Recording = recording;
        }

        public double StartTime { get; private set; }
        public double Frequency { get; private set; }

        public void SetInfo(double startTime, double frequency, int firstSample, int sweeps, double preTrigger, double postTrigger,
            double triggerTime, int flags, int reserved1, int reserved2)
        {
            StartTime = startTime;
            Frequency = frequency;
        }

        public void WriteData(int channelIndex, object data)
        {
            var values = data as double[];
            if (values == null)
                throw new ArgumentException("data");
            if (m_Recording.Paused)
                return;
            lock (m_Data)
            {
                List<double> channelData;
                if (!m_Data.TryGetValue(channelIndex, out channelData))
                    m_Data[channelIndex] = channelData = new List<double>();
                channelData.AddRange(values);
            }
        }

        /// <summary>The values written for the channel index, in order (variable continuous: time, value, time, value...).</summary>
        public double[] GetData(int channelIndex)
        {
            lock (m_Data)
            {
                List<double> channelData;
                return m_Data.TryGetValue(channelIndex, out channelData) ? channelData.ToArray() : new double[0];
            }
        }
    }
}
