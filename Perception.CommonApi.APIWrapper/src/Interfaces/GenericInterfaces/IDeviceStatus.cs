using Perception.CommonApi.APIWrapper.Interfaces.Enums;

namespace Perception.CommonApi.APIWrapper.Interfaces.GenericInterfaces
{
    /// <summary>
    /// Status queries for one channel or connector; every result enum begins with an INVALID
    /// member, which is its default value.
    /// </summary>
    public interface IDeviceStatus
    {
        EChannelOverflowValueType getChannelOverflowStatus(IChannel channel);
        EConnectorConnectedValueType getConnectorConnectedStatus(IConnector connector);
        EChannelConnectedValueType getChannelConnectedStatus(IChannel channel);
        EConnectorParamBusyValueType getConnectorParamBusyStatus(IConnector connector);
        ETedsValidationValueType getTedsValidationStatus(IChannel channel);
    }
}
