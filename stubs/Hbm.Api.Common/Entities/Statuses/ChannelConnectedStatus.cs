// Stand-in for the vendor device API type ChannelConnectedStatus (Hbm.Api.Common): only the members the API wrapper calls; devices, channels and values are what a test or a start setting gives it.
namespace Hbm.Api.Common.Entities.Statuses
{
    public class ChannelConnectedStatus : DeviceStatus
    {
        public ChannelConnectedStatus(Hbm.Api.Common.Enums.ChannelConnectedValueType value)
        {
            StatusType = Hbm.Api.Common.Enums.StatusType.ChannelConnectedStatus;
            Value = value;
        }

        public Hbm.Api.Common.Enums.ChannelConnectedValueType Value { get; private set; }
    }
}
