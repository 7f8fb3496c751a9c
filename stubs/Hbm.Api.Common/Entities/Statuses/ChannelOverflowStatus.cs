// Stand-in for the vendor device API type ChannelOverflowStatus (Hbm.Api.Common): only the members the API wrapper calls; devices, channels and values are what a test or a start setting gives it.
namespace Hbm.Api.Common.Entities.Statuses
{
    public class ChannelOverflowStatus : DeviceStatus
    {
        public ChannelOverflowStatus(Hbm.Api.Common.Enums.ChannelOverflowValueType value)
        {
            StatusType = Hbm.Api.Common.Enums.StatusType.ChannelOverflowStatus;
            Value = value;
        }

        public Hbm.Api.Common.Enums.ChannelOverflowValueType Value { get; private set; }
    }
}
