/*
 * Gives each test a known device list: the constructor and Dispose both drop the WCommonApiFactory
 * instance and clear the shared DaqEnvironment device list. Add builds one QuantumXDevice with
 * fixed serial, hardware and connection values and appends it to that list, where a later scan of
 * the wrapper environment finds it. The device gets one connector holding one thermocouple analog
 * channel, and that channel carries one synchronous 100 Hz signal.
 */
using System;
using Hbm.Api.Common;
using Hbm.Api.Common.Entities.ConnectionInfos;
using Hbm.Api.Common.Entities.Connectors;
using Hbm.Api.Common.Entities.Signals;
using Hbm.Api.Common.Enums;
using Hbm.Api.QuantumX;
using Hbm.Api.QuantumX.Channels;
using Hbm.Api.SensorDB.Entities.Sensors;
using Perception.CommonApi.APIWrapper.Interfaces;

namespace Perception.Tests.CommonApiWrapper
{
    /// <summary>
    /// Puts stand-in devices on the stand-in network; each test starts with an empty network and
    /// a fresh wrapper factory.
    /// </summary>
    public class StandInDevices : IDisposable
    {
        /// <summary>
        /// DaqEnvironment is reached through GetInstance, so its device list is shared. Without
        /// this reset, devices or a wrapper left over from an earlier test would show up in this
        /// test's scan.
        /// </summary>
        public StandInDevices()
        {
            WCommonApiFactory.DestroyInstance();
            DaqEnvironment.GetInstance().NetworkDevices.Clear();
        }

        /// <summary>
        /// A QuantumX unit with one connector holding one analog channel of one 100 Hz signal.
        /// </summary>
        public QuantumXDevice Add(string uuid, string model, string name, string firmware = "4.12.32.0", string ip = "127.0.0.2")
        {
            // SerialNo is "SN" followed by the uuid, so a uuid of 0009E5000001 gives
            // SN0009E5000001. The static IP and port 5001 are what the wrapper later reports as
            // UsesDHCP false and Port.
            QuantumXDevice device = new QuantumXDevice(uuid)
            {
                Model = model,
                Name = name,
                FirmwareVersion = firmware,
                SerialNo = "SN" + uuid,
                Extension = "",
                HardwareVersion = "2.0",
                ConnectionInfo = new StreamingConnectionInfo { IpAddress = ip, Port = 5001, SubnetMask = "255.0.0.0", NetworkConfiguration = NetworkSettingsConfiguration.StaticIp }
            };
            Connector connector = new Connector("A");
            // Names come from the device name, so a device named "Left" gets the channel "Left
            // In1" and the signal "Left Sig1".
            QuantumXAnalogInChannel channel = new QuantumXAnalogInChannel(name + " In1") { Sensor = new ThermoCoupleSensor() };
            channel.Signals.Add(new Signal(name + " Sig1", 100.0, SynchronousMode.Synchronous) { Unit = "°C" });
            connector.Channels.Add(channel);
            device.Connectors.Add(connector);
            DaqEnvironment.GetInstance().NetworkDevices.Add(device);
            return device;
        }

        /// <summary>
        /// Repeats the constructor's reset, so the next test does not inherit devices or a wrapper
        /// instance from this one.
        /// </summary>
        public void Dispose()
        {
            WCommonApiFactory.DestroyInstance();
            DaqEnvironment.GetInstance().NetworkDevices.Clear();
        }
    }
}
