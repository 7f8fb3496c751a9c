// Stand-in for the vendor device API type AnalogInChannel (Hbm.Api.Common): only the members the API wrapper calls; devices, channels and values are what a test or a start setting gives it.
namespace Hbm.Api.Common.Entities.Channels
{
    public class AnalogInChannel : Channel
    {
        public AnalogInChannel(string name) : base(name)
        {
        }

        public Hbm.Api.SensorDB.Entities.Sensor Sensor { get; set; }
    }
}
