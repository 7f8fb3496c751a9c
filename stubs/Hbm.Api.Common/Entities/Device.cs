// Stand-in for the vendor device API type Device (Hbm.Api.Common): only the members the API wrapper calls; devices, channels and values are what a test or a start setting gives it.
using System.Collections.Generic;
using System.Linq;
using Hbm.Api.Common.Entities.Channels;
using Hbm.Api.Common.Entities.ConnectionInfos;
using Hbm.Api.Common.Entities.Connectors;
using Hbm.Api.Common.Entities.Problems;
using Hbm.Api.Common.Entities.Signals;
using Hbm.Api.Common.Entities.Statuses;
using Hbm.Api.Common.Entities.TimeSources;
using Hbm.Api.Common.Enums;

namespace Hbm.Api.Common.Entities
{
    /// <summary>
    /// A device on the network. What it reports (name, versions, address, connectors, statuses,
    /// problems) is what the test or start setting put into it; the calls change that state.
    /// </summary>
    public class Device
    {
        private readonly string m_uniqueID;

        public Device(string uniqueID)
        {
            m_uniqueID = uniqueID;
            Connectors = new List<Connector>();
            Statuses = new List<DeviceStatus>();
            ReportedProblems = new List<Problem>();
            ConnectionInfo = new StreamingConnectionInfo();
        }

        public string Name { get; set; }

        public string FirmwareVersion { get; set; }

        public string SerialNo { get; set; }

        public string Model { get; set; }

        public ConnectionInfo ConnectionInfo { get; set; }

        public TimeSource TimeSource { get; set; }

        public DataRateDomainType DataRateDomain { get; set; }

        public List<Connector> Connectors { get; private set; }

        public bool IsConnected { get; set; }

        /// <summary>
        /// Statuses the device reports, each for one channel or connector.
        /// </summary>
        public List<DeviceStatus> Statuses { get; private set; }

        /// <summary>
        /// Problems the device reports for every call that returns problems.
        /// </summary>
        public List<Problem> ReportedProblems { get; private set; }

        public LedFlashMode LedFlashMode { get; private set; }

        public int RebootCount { get; set; }

        public double TimeSourceOffsetInMs { get; set; }

        public string TimeSourceQuality { get; set; }

        public string GetUniqueID()
        {
            return m_uniqueID;
        }

        /// <summary>
        /// Calls that return problems get a copy of ReportedProblems, and SetDeviceName, FlashLed,
        /// SetCanChannelActivation and the Assign calls fail when it holds any. Otherwise they only
        /// change or check this object, so no device is contacted, unlike the vendor API, whose
        /// calls talk to the hardware over the connection.
        /// </summary>
        private bool Report(out List<Problem> problems)
        {
            problems = new List<Problem>(ReportedProblems);
            return problems.Count == 0;
        }

        public bool SetDeviceName(string name, out List<Problem> problems)
        {
            if (!Report(out problems))
                return false;
            Name = name;
            return true;
        }

        public bool FlashLed(LedFlashMode mode, out List<Problem> problems)
        {
            if (!Report(out problems))
                return false;
            LedFlashMode = mode;
            return true;
        }

        public bool AssignTimeSource(out List<Problem> problems)
        {
            return Report(out problems);
        }

        public bool AssignSignal(Signal signal, out List<Problem> problems)
        {
            return Report(out problems) && AllChannels().Any(c => c.Signals.Contains(signal));
        }

        public bool AssignSensor(Channel channel, out List<Problem> problems)
        {
            return Report(out problems) && AllChannels().Contains(channel);
        }

        public bool AssignChannel(Channel channel, out List<Problem> problems)
        {
            return Report(out problems) && AllChannels().Contains(channel);
        }

        public bool AssignConnector(Connector connector, out List<Problem> problems)
        {
            return Report(out problems) && Connectors.Contains(connector);
        }

        public void GetTimeSourceQuality(out double offsetInMs, out string quality)
        {
            offsetInMs = TimeSourceOffsetInMs;
            quality = TimeSourceQuality;
        }

        public bool SetCanChannelActivation(List<Channel> channels, bool activated, out List<Problem> problems)
        {
            if (!Report(out problems))
                return false;
            foreach (Channel channel in channels.Where(c => c is CanInChannel))
                channel.IsActivated = activated;
            return true;
        }

        public List<DeviceStatus> GetDeviceStatusList(out List<Problem> problems, StatusType statusType)
        {
            Report(out problems);
            return Statuses.Where(s => statusType == StatusType.ALL || s.StatusType == statusType).ToList();
        }

        public List<DeviceStatus> GetDeviceStatusList(Connector connector, out List<Problem> problems)
        {
            Report(out problems);
            return Statuses.Where(s => s.Connector == connector).ToList();
        }

        public List<DeviceStatus> GetDeviceStatusList(Channel channel, out List<Problem> problems)
        {
            Report(out problems);
            return Statuses.Where(s => s.Channel == channel).ToList();
        }

        internal IEnumerable<Channel> AllChannels()
        {
            return Connectors.SelectMany(c => c.Channels);
        }
    }
}
