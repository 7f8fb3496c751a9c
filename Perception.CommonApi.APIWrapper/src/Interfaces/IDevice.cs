using System.Collections.Generic;
using Perception.CommonApi.APIWrapper.Interfaces.Enums;
using Perception.CommonApi.APIWrapper.Interfaces.GenericInterfaces;

namespace Perception.CommonApi.APIWrapper.Interfaces
{
    /// <summary>
    /// One device found by a scan.
    /// </summary>
    public interface IDevice
    {
        string Name { get; set; }
        string FirmwareVersion { get; }
        ITimeSource TimeSource { get; set; }
        string SerialNumber { get; }
        string ModuleType { get; }
        string IpAddress { get; set; }
        int Port { get; }
        string SubNetMask { get; set; }
        /// <summary>
        /// UsesDHCP, IpAddress and SubNetMask are all settable; CommonApiFacade.changeIPAdress
        /// takes the same three values.
        /// </summary>
        bool UsesDHCP { get; set; }
        string UUID { get; }
        string GateWay { get; set; }
        string MacAddress { get; }
        IConnectors Connectors { get; }
        int ConnectorCount { get; }
        bool IsConnected { get; }

        bool Connect();
        void Disconnect();
        void startIdentification();
        void stopIdentification();
        bool assignTimeSource();
        bool AssignSignal(ISignal signalToAssign);
        void AssignSensor(IChannel channelToAssign);
        bool AssignConnector(IConnector connectorToAssign);
        void getPtpTimeSourceQuality(out double offsetInMs, out IPtpTimeSourceQuality quality);
        /// <summary>
        /// These status queries mirror IDeviceStatus, but the overflow query is named
        /// getOverFlowStatus here.
        /// </summary>
        EChannelOverflowValueType getOverFlowStatus(IChannel channel);
        EConnectorConnectedValueType getConnectorConnectedStatus(IConnector connector);
        EChannelConnectedValueType getChannelConnectedStatus(IChannel channel);
        EConnectorParamBusyValueType getConnectorParamBusyStatus(IConnector connector);
        ETedsValidationValueType getTedsValidationStatus(IChannel channel);
        /// <summary>
        /// Sets activation for a whole list of CAN channels in one call.
        /// </summary>
        bool SetCanChannelActivation(List<IChannel> canChannels, bool activated);
    }
}
