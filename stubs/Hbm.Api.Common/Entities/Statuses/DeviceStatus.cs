// Stand-in for the vendor device API type DeviceStatus (Hbm.Api.Common): only the members the API wrapper calls; devices, channels and values are what a test or a start setting gives it.
namespace Hbm.Api.Common.Entities.Statuses
{
    /// <summary>
    /// One status entry of a device, for one channel or one connector.
    /// </summary>
    public abstract class DeviceStatus
    {
        public Hbm.Api.Common.Enums.StatusType StatusType { get; protected set; }

        public Hbm.Api.Common.Entities.Channels.Channel Channel { get; set; }

        public Hbm.Api.Common.Entities.Connectors.Connector Connector { get; set; }
    }
}
