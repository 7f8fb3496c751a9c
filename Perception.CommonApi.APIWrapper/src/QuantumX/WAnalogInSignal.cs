using Hbm.Api.Common.Entities.Signals;
using Perception.CommonApi.APIWrapper.Interfaces;

namespace Perception.CommonApi.APIWrapper.QuantumX
{
    /// <summary>
    /// Only gives the signal the IAnalogInSignal type; all behaviour is WSignal's.
    /// </summary>
    internal class WAnalogInSignal : WSignal, IAnalogInSignal
    {
        public WAnalogInSignal(ICommonApiFacade facade, Hbm.Api.Common.Entities.Device device, Signal signal) : base(facade, device, signal)
        {
        }
    }
}
