namespace Perception.CommonApi.APIWrapper.Interfaces
{
    /// <summary>
    /// WCanSensor implements it and always reports PERC_SENSOR_CANBUS.
    /// </summary>
    public interface ICanSensor : ISensor
    {
    }
}
