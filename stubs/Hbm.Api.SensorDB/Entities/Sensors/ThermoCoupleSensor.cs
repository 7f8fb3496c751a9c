// Stand-in for the vendor device API type ThermoCoupleSensor (Hbm.Api.SensorDB): only the members the API wrapper calls.
namespace Hbm.Api.SensorDB.Entities.Sensors
{
    public class ThermoCoupleSensor : Sensor
    {
        public ThermoCoupleSensor()
        {
            SensorType = Hbm.Api.SensorDB.Enums.SensorType.ThermoCouple;
        }
    }
}
