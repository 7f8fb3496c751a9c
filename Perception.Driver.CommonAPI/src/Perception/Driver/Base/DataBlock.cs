/*
 * Base of the driver's data blocks. The constructor fixes the channel, span, sample interval and
 * absolute start for good, while Data is left for a subclass to replace.
 */
using System;

namespace Perception.Driver.Base
{
    /// <summary>
    /// Samples of one channel over a time span; times relative to the measurement start, in s.
    /// </summary>
    public abstract class DataBlock
    {
        protected DataBlock(int channelIndex, double startTimeRelative, double endTimeRelative, double sampleInterval, DateTime startTimeAbsolute)
        {
            ChannelIndex = channelIndex;
            StartTimeRelative = startTimeRelative;
            EndTimeRelative = endTimeRelative;
            SampleInterval = sampleInterval;
            StartTimeAbsolute = startTimeAbsolute;
            // Starts empty rather than null, so readers can take Data.Length before any samples
            // are set.
            Data = new double[0];
        }

        public int ChannelIndex { get; private set; }
        public double StartTimeRelative { get; private set; }
        public double EndTimeRelative { get; private set; }
        public double SampleInterval { get; private set; }
        public DateTime StartTimeAbsolute { get; private set; }
        public double[] Data { get; protected set; }
    }
}
