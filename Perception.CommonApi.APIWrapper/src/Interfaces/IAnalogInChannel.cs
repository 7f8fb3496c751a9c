namespace Perception.CommonApi.APIWrapper.Interfaces
{
    public interface IAnalogInChannel : IChannel
    {
        /// <summary>
        /// The sensor in use; its SensorType tells voltage from thermocouple.
        /// </summary>
        ISensor AnalogInSensor { get; }
        IAnalogInSignal AnalogInSignal { get; }
        void setThermoCoupleSensor();
        void setVoltageSensor();
    }
}
