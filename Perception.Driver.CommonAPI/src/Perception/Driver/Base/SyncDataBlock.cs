/*
 * A data block whose samples follow one another at the fixed SampleInterval. SetData is the only
 * way to fill it. It stores the given array itself and does not check its length.
 */
using System;

namespace Perception.Driver.Base
{
    /// <summary>
    /// Samples taken at a fixed interval.
    /// </summary>
    public class SyncDataBlock : DataBlock
    {
        public SyncDataBlock(int channelIndex, double startTimeRelative, double endTimeRelative, double sampleInterval, DateTime startTimeAbsolute)
            : base(channelIndex, startTimeRelative, endTimeRelative, sampleInterval, startTimeAbsolute)
        {
        }

        public void SetData(double[] data)
        {
            Data = data;
        }
    }
}
