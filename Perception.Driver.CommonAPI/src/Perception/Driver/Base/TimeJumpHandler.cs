using System.Collections.Generic;
using System.Linq;

namespace Perception.Driver.Base
{
    /// <summary>
    /// Splits data blocks where the time runs backwards, so that each block's times only grow.
    /// </summary>
    public static class TimeJumpHandler
    {
        /// <summary>
        /// A block at a fixed interval carries no times of its own: it stays whole.
        /// </summary>
        public static SyncDataBlock[] CheckForTimeJumpsWithinBlock(SyncDataBlock block)
        {
            return new SyncDataBlock[] { block };
        }

        public static AsyncDataBlock[] CheckForTimeJumpsWithinBlock(AsyncDataBlock block)
        {
            double[] stamps = block.TimeStamps;
            List<AsyncDataBlock> blocks = new List<AsyncDataBlock>();
            int start = 0;
            for (int i = 1; i <= stamps.Length; i++)
            {
                if (i == stamps.Length || stamps[i] < stamps[i - 1])
                {
                    if (start == 0 && i == stamps.Length)
                    {
                        return new AsyncDataBlock[] { block };
                    }
                    double offset = stamps[start] - block.StartTimeRelative;
                    AsyncDataBlock part = new AsyncDataBlock(block.ChannelIndex, stamps[start], stamps[i - 1], block.SampleInterval,
                        block.StartTimeAbsolute.AddSeconds(offset));
                    part.SetData(block.Data.Skip(start).Take(i - start).ToArray(), stamps.Skip(start).Take(i - start).ToArray());
                    blocks.Add(part);
                    start = i;
                }
            }
            return blocks.Count > 0 ? blocks.ToArray() : new AsyncDataBlock[] { block };
        }
    }
}
