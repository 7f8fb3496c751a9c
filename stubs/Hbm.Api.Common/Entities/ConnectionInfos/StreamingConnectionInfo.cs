// Stand-in for the vendor device API type StreamingConnectionInfo (Hbm.Api.Common): only the members the API wrapper calls; devices, channels and values are what a test or a start setting gives it.
namespace Hbm.Api.Common.Entities.ConnectionInfos
{
    public class StreamingConnectionInfo : EthernetConnectionInfo
    {
        public Hbm.Api.Common.Enums.NetworkSettingsConfiguration NetworkConfiguration { get; set; }
    }
}
