/*
 * Generic QuantumX channel that passes its recorder and channel index unchanged to DrvQXChannel.
 */
using Perception.Driver.Base;

namespace Perception.Driver.CommonAPI
{
    public class DrvQuantumChannel_Generic : DrvQXChannel
    {
        public DrvQuantumChannel_Generic(DrvRecorder recorder, int channelIndex) : base(recorder, channelIndex)
        {
        }
    }
}
