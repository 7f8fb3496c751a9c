namespace Perception.CommonApi.APIWrapper.Interfaces
{
    public interface ISignal
    {
        string Name { get; }
        double Samplerate { get; }
        string YUnit { get; }
        /// <summary>
        /// When this is the first signal added, the facade creates the measurement.
        /// </summary>
        void AddToMeasurement();
        void RemoveFromMeasurement();
        IMeasurementValues GetValues();
    }
}
