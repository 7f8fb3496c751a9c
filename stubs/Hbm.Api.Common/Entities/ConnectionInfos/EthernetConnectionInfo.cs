// Stand-in for the vendor device API type EthernetConnectionInfo (Hbm.Api.Common): only the members the API wrapper calls; devices, channels and values are what a test or a start setting gives it.
namespace Hbm.Api.Common.Entities.ConnectionInfos
{
    public class EthernetConnectionInfo : ConnectionInfo
    {
        public string IpAddress { get; set; }

        public int Port { get; set; }

        public string SubnetMask { get; set; }
    }
}
