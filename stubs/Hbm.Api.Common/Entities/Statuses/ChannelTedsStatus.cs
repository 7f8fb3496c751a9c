// Stand-in for the vendor device API type ChannelTedsStatus (Hbm.Api.Common): only the members the API wrapper calls; devices, channels and values are what a test or a start setting gives it.
namespace Hbm.Api.Common.Entities.Statuses
{
    public class ChannelTedsStatus : DeviceStatus
    {
        public ChannelTedsStatus(Hbm.Api.Common.Enums.TedsValidationValueType value)
        {
            StatusType = Hbm.Api.Common.Enums.StatusType.ChannelTedsStatus;
            Value = value;
        }

        public Hbm.Api.Common.Enums.TedsValidationValueType Value { get; private set; }
    }
}
