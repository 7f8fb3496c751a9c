// Stand-in for the vendor device API's QuantumX device family (Hbm.Api.QuantumX): builds the devices that the start
// setting DaqEnvironment.DevicesSetting names, each "type,name,address,channels": a unit of that module type and name
// at that address (loopback), with one connector per analog input channel, each channel one 100 Hz signal.
using System.Collections.Generic;
using Hbm.Api.Common.Entities;
using Hbm.Api.Common.Entities.ConnectionInfos;
using Hbm.Api.Common.Entities.Connectors;
using Hbm.Api.Common.Entities.Signals;
using Hbm.Api.Common.Enums;
using Hbm.Api.QuantumX.Channels;

namespace Hbm.Api.QuantumX
{
    public static class QuantumXDeviceSetting
    {
        public static List<Device> CreateDevices(string setting)
        {
            var devices = new List<Device>();
            foreach (string entry in setting.Split(new[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries))
            {
                string[] fields = entry.Split(',');
                string name = fields[1].Trim();
                var device = new QuantumXDevice(name)
                {
                    Model = fields[0].Trim(),
                    Name = name,
                    SerialNo = name,
                    FirmwareVersion = string.Empty,
                    Extension = string.Empty,
                    HardwareVersion = string.Empty,
                    ConnectionInfo = new StreamingConnectionInfo { IpAddress = fields[2].Trim(), Port = 5001, SubnetMask = "255.0.0.0", NetworkConfiguration = NetworkSettingsConfiguration.StaticIp }
                };
                for (int i = 1; i <= int.Parse(fields[3]); i++)
                {
                    var channel = new QuantumXAnalogInChannel(name + " In" + i);
                    channel.Signals.Add(new Signal(name + " Sig" + i, 100.0, SynchronousMode.Synchronous));
                    var connector = new Connector(i.ToString());
                    connector.Channels.Add(channel);
                    device.Connectors.Add(connector);
                }
                devices.Add(device);
            }
            return devices;
        }
    }
}
