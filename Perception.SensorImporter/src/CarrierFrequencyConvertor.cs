namespace Perception.SensorImporter
{
    /// <summary>
    /// Maps source carrier frequency texts onto the excitation frequencies in Hz.
    /// </summary>
    public class CarrierFrequencyConvertor : ValueConvertor
    {
    }
}
