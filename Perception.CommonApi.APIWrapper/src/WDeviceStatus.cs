/*
 * Answers per-channel and per-connector status queries for a WDevice by asking the device for the
 * status list of that one channel or connector and picking out a single status kind. WDevice
 * builds an instance in its constructor and again on every successful Connect, and forwards most
 * of its status getters here. Each query reaches the API Device through WDevice.apiDevice, logs
 * any reported problems, scans the list in order and converts the matching value into the
 * wrapper's own enum. No lock is taken in this file, and apiDevice holds the lock only while
 * returning the reference, so the status request itself runs outside it unless the caller already
 * holds it.
 */
using System.Collections.Generic;
using Perception.CommonApi.APIWrapper.Interfaces;
using Perception.CommonApi.APIWrapper.Interfaces.Enums;
using Perception.CommonApi.APIWrapper.Interfaces.GenericInterfaces;
using Perception.CommonApi.APIWrapper.Helpers;
using Hbm.Api.Common.Entities;
using Hbm.Api.Common.Entities.Problems;
using Hbm.Api.Common.Entities.Statuses;
using Hbm.Api.Common.Enums;

namespace Perception.CommonApi.APIWrapper
{
    /// <summary>
    /// Each query fetches a fresh status list from the device and returns the first entry of the
    /// requested type. Nothing is cached.
    /// </summary>
    internal class WDeviceStatus : IDeviceStatus
    {
        /// <summary>
        /// Back-reference to the owning wrapper. Every query reads the API Device through its
        /// apiDevice property instead of keeping a Device of its own.
        /// </summary>
        WDevice m_Device = null;

        public WDeviceStatus(WDevice device)
        {
            m_Device = device;
        }


        #region IDeviceStatus Members
         

        public EChannelOverflowValueType getChannelOverflowStatus(IChannel channel)
        {
            // The channel must be a WChannel. Any other type gives null, and channelStatuses then
            // throws when it reads apiChannel.
            List<DeviceStatus> statuses = channelStatuses(channel as WChannel);
            // A null list from the API would make this foreach throw. An empty list falls through
            // to INVALID.
            foreach (DeviceStatus st in statuses)
            {
                // The first status whose StatusType matches wins, and later entries of the same
                // type are ignored. The as-cast relies on that type tag matching the concrete
                // class; otherwise Value is read on null.
                if (st.StatusType == Hbm.Api.Common.Enums.StatusType.ChannelOverflowStatus)
                {
                    // The API value is cast numerically, so the wrapper enum must use the same
                    // numbers. A value with no named member passes through as an unnamed enum
                    // value.
                    return (EChannelOverflowValueType)(st as ChannelOverflowStatus).Value;
                }
            }
            // INVALID means the device reported no status of this type for the channel.
            return (EChannelOverflowValueType.PERC_CHANNEL_OVERFLOW_INVALID);
        }

        public EConnectorConnectedValueType getConnectorConnectedStatus(IConnector connector)
        {
            // Always INVALID; connector connected state is not read from the device.
            return (EConnectorConnectedValueType.PERC_CONNECTOR_CONNECTED_INVALID); //not supported
        }

        public EChannelConnectedValueType getChannelConnectedStatus(IChannel channel)
        {
            List<DeviceStatus> statuses = channelStatuses(channel as WChannel);
            foreach (DeviceStatus st in statuses)
            {
                if (st.StatusType == Hbm.Api.Common.Enums.StatusType.ChannelConnectedStatus)
                {
                    return (EChannelConnectedValueType)(st as ChannelConnectedStatus).Value;
                }
            }
            return (EChannelConnectedValueType.PERC_CHANNEL_CONNECTED_INVALID);
        }

        public EConnectorParamBusyValueType getConnectorParamBusyStatus(IConnector connector)
        {
            // The connector must be a WConnector, or connectorStatuses throws on the null.
            List<DeviceStatus> statuses = connectorStatuses(connector as WConnector);
            foreach (DeviceStatus st in statuses)
            {
                if (st.StatusType == Hbm.Api.Common.Enums.StatusType.ConnectorParamBusyStatus)
                {
                    return (EConnectorParamBusyValueType)(st as ConnectorParamBusyStatus).Value;
                }
            }
            return (EConnectorParamBusyValueType.PERC_CONNECTOR_PARAM_BUSY_INVALID);
        }

        public ETedsValidationValueType getTedsValidationStatus(IChannel channel)
        {
            List<DeviceStatus> statuses = channelStatuses(channel as WChannel);
            foreach (DeviceStatus st in statuses)
            {
                if (st.StatusType == Hbm.Api.Common.Enums.StatusType.ChannelTedsStatus)
                {
                    return (ETedsValidationValueType)(st as ChannelTedsStatus).Value;
                }
            }
            return (ETedsValidationValueType.PERC_TEDS_VALIDATION_INVALID);
        }
        #endregion

        /// <summary>
        /// Fetches every status type for the whole device.
        /// </summary>
        private List<DeviceStatus> allStatuses()
        {
            List<Problem> problems = new List<Problem>();
            List<DeviceStatus> statusList = m_Device.apiDevice.GetDeviceStatusList(out problems, StatusType.ALL);
            Logger.LogAPICall("CALL: Device.GetDeviceStatusList() = ");
            Logger.LogProblems(problems);
            return statusList;
        }

        private List<DeviceStatus> connectorStatuses(WConnector connector)
        {     
            List<Problem> problems = new List<Problem>();
            // Asks only for the statuses of this one connector. The out argument replaces the
            // empty list created above. ShortLocationHint is read for the log line, so a connector
            // whose apiConnector is null throws here.
            List<DeviceStatus> statusList = m_Device.apiDevice.GetDeviceStatusList(connector.apiConnector, out problems);
            Logger.LogAPICall("CALL: Device.GetDeviceStatusList() = ", "Connector:", connector.apiConnector.ShortLocationHint);
            Logger.LogProblems(problems);
            return statusList;
        }

        private List<DeviceStatus> channelStatuses(WChannel channel)
        {        
            List<Problem> problems = new List<Problem>();
            // Same request, scoped to one channel. The channel's Name is read only for the log
            // line.
            List<DeviceStatus> statusList = m_Device.apiDevice.GetDeviceStatusList(channel.apiChannel, out problems);
            Logger.LogAPICall("CALL: Device.GetDeviceStatusList() = ", "Channel:", channel.apiChannel.Name);
            Logger.LogProblems(problems);
            return statusList;
        }

    }
}
