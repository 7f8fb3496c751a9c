namespace Perception.CommonApi.APIWrapper.Interfaces
{
    public interface ISensor
    {
        /// <summary>
        /// Fixed per wrapper class; apiSensor exposes the wrapped vendor sensor.
        /// </summary>
        Enums.ESensorType SensorType { get; }
        Hbm.Api.SensorDB.Entities.Sensor apiSensor { get; }
    }
}
