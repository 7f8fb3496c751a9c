// Stand-in for the vendor device API type QuantumXAnalogInChannel (Hbm.Api.QuantumX): only the members the API wrapper calls; values are what a test or a start setting gives it.
using Hbm.Api.Common.Entities.Channels;

namespace Hbm.Api.QuantumX.Channels
{
    public class QuantumXAnalogInChannel : AnalogInChannel
    {
        public QuantumXAnalogInChannel(string name) : base(name)
        {
        }
    }
}
