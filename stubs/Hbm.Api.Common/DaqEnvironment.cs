// Stand-in for the vendor device API type DaqEnvironment (Hbm.Api.Common): only the members the API wrapper calls; devices, channels and values are what a test or a start setting gives it.
using System;
using System.Collections.Generic;
using System.Linq;
using Hbm.Api.Common.Entities;
using Hbm.Api.Common.Entities.ConnectionInfos;
using Hbm.Api.Common.Entities.Problems;
using Hbm.Api.Common.Enums;

namespace Hbm.Api.Common
{
    /// <summary>
    /// The vendor's entry point: scans the network and connects devices. The network is the
    /// list of devices a test or start setting put on it.
    /// </summary>
    public class DaqEnvironment
    {
        /// <summary>
        /// Start setting: the devices on the network, "type,name,address,channels" separated by ';'
        /// (e.g. "MX1609,Left,127.0.0.2,4;MX471,Right,127.0.0.3,2"); the QuantumX family builds them.
        /// </summary>
        public const string DevicesSetting = "PERCEPTION_QUANTUMX_DEVICES";
        private static readonly object s_lock = new object();
        private static DaqEnvironment s_instance;

        public static DaqEnvironment GetInstance()
        {
            lock (s_lock)
                return s_instance ?? (s_instance = new DaqEnvironment());
        }

        /// <summary>Drops the environment, so that the next GetInstance reads the start setting again.</summary>
        public static void Reset()
        {
            lock (s_lock)
                s_instance = null;
        }

        public DaqEnvironment()
        {
            NetworkDevices = new List<Device>();
            string setting = Environment.GetEnvironmentVariable(DevicesSetting);
            Type family = string.IsNullOrEmpty(setting) ? null : Type.GetType("Hbm.Api.QuantumX.QuantumXDeviceSetting, Hbm.Api.QuantumX");
            if (family != null)
                NetworkDevices.AddRange((IEnumerable<Device>)family.GetMethod("CreateDevices").Invoke(null, new object[] { setting }));
        }

        /// <summary>
        /// The devices that answer a scan.
        /// </summary>
        public List<Device> NetworkDevices { get; private set; }

        public List<Device> Scan()
        {
            lock (NetworkDevices)
            {
                return NetworkDevices.ToList();
            }
        }

        public bool Connect(Device device, out List<Problem> problems)
        {
            problems = new List<Problem>(device.ReportedProblems);
            lock (NetworkDevices)
            {
                if (!NetworkDevices.Contains(device))
                    problems.Add(new Problem("Device " + device.GetUniqueID() + " does not answer"));
            }
            device.IsConnected = problems.Count == 0;
            return device.IsConnected;
        }

        public void Disconnect(Device device)
        {
            device.IsConnected = false;
        }

        public bool ChangeNetworkSettings(Device device, NetworkSettingsConfiguration configuration, string ipAddress, string subnetMask, out List<Problem> problems)
        {
            problems = new List<Problem>(device.ReportedProblems);
            StreamingConnectionInfo info = device.ConnectionInfo as StreamingConnectionInfo;
            if (info == null || problems.Count > 0)
                return false;
            info.NetworkConfiguration = configuration;
            if (configuration == NetworkSettingsConfiguration.StaticIp)
            {
                info.IpAddress = ipAddress;
                info.SubnetMask = subnetMask;
            }
            return true;
        }

        /// <summary>
        /// Flashes the firmware image; fails when the device reports problems or the image is missing.
        /// </summary>
        public bool UpdateFirmware(Device device, string imageFile, bool allowDowngrade, out List<Problem> problems)
        {
            problems = new List<Problem>(device.ReportedProblems);
            if (!System.IO.File.Exists(imageFile))
                problems.Add(new Problem("Firmware image " + imageFile + " not found"));
            return problems.Count == 0;
        }
    }
}
