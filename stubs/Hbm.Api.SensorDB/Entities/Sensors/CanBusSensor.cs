// Stand-in for the vendor device API type CanBusSensor (Hbm.Api.SensorDB): only the members the API wrapper calls.
namespace Hbm.Api.SensorDB.Entities.Sensors
{
    public class CanBusSensor : Sensor
    {
        public CanBusSensor()
        {
            SensorType = Hbm.Api.SensorDB.Enums.SensorType.CanBus;
        }
    }
}
