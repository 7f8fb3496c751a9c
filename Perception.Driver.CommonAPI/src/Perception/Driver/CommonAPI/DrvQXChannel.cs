using Perception.Driver.Base;

namespace Perception.Driver.CommonAPI
{
    /// <summary>
    /// A channel of a QuantumX recorder.
    /// </summary>
    public class DrvQXChannel : DrvChannel
    {
        protected DrvQXChannel(DrvRecorder recorder, int channelIndex) : base(recorder, channelIndex)
        {
        }
    }
}
