// Stand-in for the vendor device API type ConnectorParamBusyStatus (Hbm.Api.Common): only the members the API wrapper calls; devices, channels and values are what a test or a start setting gives it.
namespace Hbm.Api.Common.Entities.Statuses
{
    public class ConnectorParamBusyStatus : DeviceStatus
    {
        public ConnectorParamBusyStatus(Hbm.Api.Common.Enums.ConnectorParamBusyValueType value)
        {
            StatusType = Hbm.Api.Common.Enums.StatusType.ConnectorParamBusyStatus;
            Value = value;
        }

        public Hbm.Api.Common.Enums.ConnectorParamBusyValueType Value { get; private set; }
    }
}
