using System;

namespace Perception.Driver.Base
{
    /// <summary>
    /// Samples that each carry their own time, relative to the measurement start.
    /// </summary>
    public class AsyncDataBlock : DataBlock
    {
        public AsyncDataBlock(int channelIndex, double startTimeRelative, double endTimeRelative, double sampleInterval, DateTime startTimeAbsolute)
            : base(channelIndex, startTimeRelative, endTimeRelative, sampleInterval, startTimeAbsolute)
        {
            TimeStamps = new double[0];
        }

        public double[] TimeStamps { get; private set; }

        public void SetData(double[] values, double[] timeStamps)
        {
            Data = values;
            TimeStamps = timeStamps;
        }
    }
}
