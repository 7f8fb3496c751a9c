// Stand-in for the vendor device API type CanInChannel (Hbm.Api.Common): only the members the API wrapper calls; devices, channels and values are what a test or a start setting gives it.
namespace Hbm.Api.Common.Entities.Channels
{
    public class CanInChannel : Channel
    {
        public CanInChannel(string name) : base(name)
        {
        }

        public Hbm.Api.SensorDB.Entities.Sensors.CanBusSensor Sensor { get; set; }
    }
}
