// Stand-in for the vendor device API type PtpTimeSource (Hbm.Api.Common): only the members the API wrapper calls; devices, channels and values are what a test or a start setting gives it.
namespace Hbm.Api.Common.Entities.TimeSources
{
    public class PtpTimeSource : TimeSource
    {
        public PtpTimeSource(Hbm.Api.Common.Enums.DelayMechanism delayMechanism, Hbm.Api.Common.Enums.TransportMode transportMode)
        {
            DelayMechanism = delayMechanism;
            TransportMode = transportMode;
        }

        public Hbm.Api.Common.Enums.DelayMechanism DelayMechanism { get; set; }

        public Hbm.Api.Common.Enums.TransportMode TransportMode { get; set; }
    }
}
