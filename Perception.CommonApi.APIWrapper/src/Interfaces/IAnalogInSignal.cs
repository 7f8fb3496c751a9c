namespace Perception.CommonApi.APIWrapper.Interfaces
{
    /// <summary>
    /// Marker interface; the QuantumX implementation adds nothing to WSignal.
    /// </summary>
    public interface IAnalogInSignal : ISignal
    {
    }
}
