namespace Perception.CommonApi.APIWrapper.Interfaces
{
    public interface ICanChannel : IChannel
    {
        /// <summary>
        /// CanSensor is the wrapper, while setCanSensor takes the vendor CanBusSensor itself.
        /// </summary>
        ICanSensor CanSensor { get; set; }
        void setCanSensor(Hbm.Api.SensorDB.Entities.Sensors.CanBusSensor sensor);
    }
}
