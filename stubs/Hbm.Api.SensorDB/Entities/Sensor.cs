// Stand-in for the vendor device API type Sensor (Hbm.Api.SensorDB): only the members the API wrapper calls.
namespace Hbm.Api.SensorDB.Entities
{
    public class Sensor
    {
        public string Name { get; set; }

        public Hbm.Api.SensorDB.Enums.SensorType SensorType { get; set; }
    }
}
