/*
 * Tests the wrapper layer over the device API. Each test registers QuantumX units through its own
 * StandInDevices, gets them back as IQXDevice through a scan of the WCommonApiFactory environment,
 * and checks that wrapper calls reach the underlying unit or are decoded from it. xUnit creates a
 * new test-class instance for every test and disposes it afterwards, so each test starts and ends
 * with an empty device list and no factory instance. The call-trace test also changes private
 * static Logger fields by reflection and restores them in finally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Hbm.Api.Common;
using Hbm.Api.Common.Entities;
using Hbm.Api.Common.Entities.Channels;
using Hbm.Api.Common.Entities.Connectors;
using Hbm.Api.Common.Entities.Problems;
using Hbm.Api.Common.Entities.Signals;
using Hbm.Api.Common.Entities.Statuses;
using Hbm.Api.Common.Enums;
using Hbm.Api.QuantumX;
using Hbm.Api.SensorDB.Entities.Sensors;
using Perception.CommonApi.APIWrapper;
using Perception.CommonApi.APIWrapper.Helpers;
using Perception.CommonApi.APIWrapper.Interfaces;
using Perception.CommonApi.APIWrapper.Interfaces.Enums;
using Xunit;

namespace Perception.Tests.CommonApiWrapper
{
    public class WrapperTests : IDisposable
    {
        /// <summary>
        /// The field initializer runs as part of each test's construction, so the environment is
        /// reset before the test body starts.
        /// </summary>
        private readonly StandInDevices m_devices = new StandInDevices();

        public void Dispose()
        {
            m_devices.Dispose();
        }

        /// <summary>
        /// Single throws unless exactly one scanned device has this uuid. The cast throws if a
        /// scanned device is not an IQXDevice, so a failed lookup fails the test right here.
        /// </summary>
        private IQXDevice ScanFor(string uuid)
        {
            return WCommonApiFactory.Instance.CommonApiEnvironment.Scan().Cast<IQXDevice>().Single(d => d.UUID == uuid);
        }

        [Fact]
        public void ScanWrapsEveryQuantumXDeviceAndLeavesOtherKindsOut()
        {
            m_devices.Add("0009E5000001", "MX1609", "Left");
            m_devices.Add("0009E5000002", "MX471", "Right");
            // A plain Device with a different model is put on the same list, so the scan has
            // something it must leave out.
            DaqEnvironment.GetInstance().NetworkDevices.Add(new Device("0009E5000003") { Model = "CX23" });

            List<IDevice> found = WCommonApiFactory.Instance.CommonApiEnvironment.Scan();

            // The expected order is the order in which the units were added to NetworkDevices, and
            // the third device is absent.
            Assert.Equal(new[] { "0009E5000001", "0009E5000002" }, found.Select(d => d.UUID));
            Assert.All(found, d => Assert.IsAssignableFrom<IQXDevice>(d));
            // The scan leaves the first unit with a Timeout of 60000. This is read on the vendor
            // object, not through the wrapper.
            Assert.Equal(60000, ((QuantumXDevice)DaqEnvironment.GetInstance().NetworkDevices[0]).Timeout);
        }

        [Fact]
        public void DeviceReportsWhatTheUnitHolds()
        {
            // An explicit firmware and a non-default IP let the assertions below tell the passed
            // values apart from Add's defaults.
            m_devices.Add("0009E5000001", "MX1609", "Left", "4.12.32.0", "127.0.0.7");

            IQXDevice device = ScanFor("0009E5000001");

            Assert.Equal("Left", device.Name);
            Assert.Equal("MX1609", device.ModuleType);
            Assert.Equal("4.12.32.0", device.FirmwareVersion);
            Assert.Equal("127.0.0.7", device.IpAddress);
            Assert.Equal(5001, device.Port);
            Assert.Equal("255.0.0.0", device.SubNetMask);
            Assert.False(device.UsesDHCP);
            // The MAC address comes back as the uuid the unit was created with.
            Assert.Equal("0009E5000001", device.MacAddress);
        }

        [Fact]
        public void ConnectAndDisconnectReachTheDeviceAndConnectorsLiveOnlyWhileConnected()
        {
            QuantumXDevice unit = m_devices.Add("0009E5000001", "MX1609", "Left");
            IQXDevice device = ScanFor("0009E5000001");

            Assert.True(device.Connect());
            Assert.True(unit.IsConnected);
            Assert.Equal(1, device.Connectors.Count);
            Assert.Equal("Left In1", device.Connectors[0].Channels[0].Name);
            // Index 1 is past the single connector, yet the wrapper's indexer returns null instead
            // of throwing.
            Assert.Null(device.Connectors[1]);

            device.Disconnect();
            Assert.False(unit.IsConnected);
            // After Disconnect the connector list is null rather than empty, so callers must check
            // for null before indexing it.
            Assert.Null(device.Connectors);
        }

        [Fact]
        public void ConnectThrowsConnectFailedWhenTheDeviceReportsProblems()
        {
            QuantumXDevice unit = m_devices.Add("0009E5000001", "MX1609", "Left");
            IQXDevice device = ScanFor("0009E5000001");
            // A problem reported by the unit before Connect makes Connect throw a COMException
            // instead of returning false.
            unit.ReportedProblems.Add(new Problem("Device busy"));

            COMException e = Assert.Throws<COMException>(() => device.Connect());

            // Callers see both the specific error code and the unit's problem text in the message,
            // and no connectors are exposed after the failure.
            Assert.Equal(-2130299381, e.ErrorCode);
            Assert.Contains("Device busy", e.Message);
            Assert.Null(device.Connectors);
        }

        [Fact]
        public void IdentificationFlashesTheLed()
        {
            QuantumXDevice unit = m_devices.Add("0009E5000001", "MX1609", "Left");
            IQXDevice device = ScanFor("0009E5000001");

            // startIdentification and stopIdentification switch the unit's LED flash mode to On
            // and then Off.
            device.startIdentification();
            Assert.Equal(LedFlashMode.On, unit.LedFlashMode);
            device.stopIdentification();
            Assert.Equal(LedFlashMode.Off, unit.LedFlashMode);
        }

        [Fact]
        public void RebootConnectsAnUnconnectedUnitOnlyForTheReboot()
        {
            QuantumXDevice unit = m_devices.Add("0009E5000001", "MX1609", "Left");
            IQXDevice device = ScanFor("0009E5000001");

            // The unit was never connected. Reboot still reaches it exactly once and leaves it
            // disconnected afterwards.
            device.Reboot();

            Assert.Equal(1, unit.RebootCount);
            Assert.False(unit.IsConnected);
        }

        [Fact]
        public void StatusListIsDecodedPerChannelAndConnector()
        {
            QuantumXDevice unit = m_devices.Add("0009E5000001", "MX1609", "Left");
            IQXDevice device = ScanFor("0009E5000001");
            // Connect must come first, because Connectors is null while the device is
            // disconnected.
            device.Connect();
            Connector apiConnector = unit.Connectors[0];
            Channel apiChannel = apiConnector.Channels[0];
            // The statuses point at the vendor channel and connector taken from the unit, while
            // the getters below are given the wrapper's IChannel and IConnector at the same
            // positions.
            unit.Statuses.Add(new ChannelOverflowStatus(ChannelOverflowValueType.Overflow) { Channel = apiChannel });
            unit.Statuses.Add(new ChannelConnectedStatus(ChannelConnectedValueType.NotConnected) { Channel = apiChannel });
            unit.Statuses.Add(new ConnectorParamBusyStatus(ConnectorParamBusyValueType.Busy) { Connector = apiConnector });

            IConnector connector = device.Connectors[0];
            IChannel channel = connector.Channels[0];

            Assert.Equal(EChannelOverflowValueType.PERC_CHANNEL_OVERFLOW, device.getOverFlowStatus(channel));
            Assert.Equal(EChannelConnectedValueType.PERC_CHANNEL_NOT_CONNECTED, device.getChannelConnectedStatus(channel));
            Assert.Equal(EConnectorParamBusyValueType.PERC_CONNECTOR_PARAM_BUSY, device.getConnectorParamBusyStatus(connector));
            // No TEDS status reported for the channel, and connector connection is never read.
            Assert.Equal(ETedsValidationValueType.PERC_TEDS_VALIDATION_INVALID, device.getTedsValidationStatus(channel));
            Assert.Equal(EConnectorConnectedValueType.PERC_CONNECTOR_CONNECTED_INVALID, device.getConnectorConnectedStatus(connector));
        }

        [Fact]
        public void AnalogChannelStartsWithTheUnitsThermocoupleAndCanChannelReportsActivation()
        {
            QuantumXDevice unit = m_devices.Add("0009E5000001", "MX1609", "Left");
            // A CAN channel added to the vendor connector before the scan appears as the second
            // wrapped channel of connector 0.
            CanInChannel can = new CanInChannel("CAN1") { Sensor = new CanBusSensor() };
            unit.Connectors[0].Channels.Add(can);
            IQXDevice device = ScanFor("0009E5000001");
            device.Connect();

            IAnalogInChannel analog = (IAnalogInChannel)device.Connectors[0].Channels[0];
            ICanChannel canChannel = (ICanChannel)device.Connectors[0].Channels[1];

            // The analog channel's sensor type and sample rate come from the thermocouple and the
            // 100 Hz signal that Add gave the unit.
            Assert.Equal(ESensorType.PERC_SENSOR_THERMOCOUPLE, analog.AnalogInSensor.SensorType);
            Assert.Equal(100.0, analog.AnalogInSignal.Samplerate);
            // setVoltageSensor replaces the sensor, so the type read afterwards is voltage.
            analog.setVoltageSensor();
            Assert.Equal(ESensorType.PERC_SENSOR_VOLTAGE, analog.AnalogInSensor.SensorType);

            Assert.Equal(ESensorType.PERC_SENSOR_CANBUS, canChannel.CanSensor.SensorType);
            Assert.False(canChannel.Enabled);
            // The list mixes a CAN channel and an analog channel. The call still returns true and
            // enables the CAN channel, which starts out disabled.
            Assert.True(device.SetCanChannelActivation(new List<IChannel> { canChannel, analog }, true));
            Assert.True(canChannel.Enabled);
        }

        [Fact]
        public void FiltersAndTimeSourcesCarryTheirSettingsToTheVendorObjects()
        {
            // The filter checks need no device: each wrapper filter reports its type, and the
            // Bessel filter's 12.5 is held on the apiFilter object it builds.
            WFilter bessel = new WBesselFilter(12.5m);
            WFilter highpass = new WHighpassFilter(0.5m);
            WFilter none = new WNoFilter();
            Assert.Equal(Perception.Driver.CommonAPI.Enums.FilterTypes.Lowpass, bessel.Type);
            Assert.Equal(Perception.Driver.CommonAPI.Enums.LowpassFilterCharacteristic.Bessel, bessel.Characteristic);
            Assert.Equal(12.5m, bessel.apiFilter.Frequency);
            Assert.Equal(Perception.Driver.CommonAPI.Enums.FilterTypes.Highpass, highpass.Type);
            Assert.Equal(0.5m, highpass.Frequency);
            Assert.Equal(Perception.Driver.CommonAPI.Enums.FilterTypes.None, none.Type);

            QuantumXDevice unit = m_devices.Add("0009E5000001", "MX1609", "Left");
            IQXDevice device = ScanFor("0009E5000001");
            // A new WPtpTimeSource starts with peer-to-peer delay and IPv4 multicast transport.
            // The delay mechanism is switched to end-to-end before the time source is sent to the
            // unit.
            WPtpTimeSource ptp = new WPtpTimeSource();
            Assert.Equal(EDelayMechanism.PERC_DELAY_MECHANISM_PEER_TO_PEER, ptp.DelayMechanism);
            Assert.Equal(ETransportMode.PERC_TRANSPORT_IPV4_MULTICAST, ptp.TransportMode);
            ptp.DelayMechanism = EDelayMechanism.PERC_DELAY_MECHANISM_END_TO_END;

            // Assigning TimeSource hands the unit a vendor PtpTimeSource with the end-to-end
            // setting carried over as DelayMechanism.E_2_END. Reading TimeSource back through the
            // wrapper gives an IPtpTimeSource.
            device.TimeSource = ptp;

            Hbm.Api.Common.Entities.TimeSources.PtpTimeSource sent = Assert.IsType<Hbm.Api.Common.Entities.TimeSources.PtpTimeSource>(unit.TimeSource);
            Assert.Equal(DelayMechanism.E_2_END, sent.DelayMechanism);
            Assert.IsAssignableFrom<IPtpTimeSource>(device.TimeSource);
        }

        [Fact]
        public void CallTraceWritesOneLinePerVendorCallWhenSwitchedOn()
        {
            m_devices.Add("0009E5000001", "MX1609", "Left");
            IQXDevice device = ScanFor("0009E5000001");
            // The trace switch and its file path are private statics of Logger, so they are set by
            // reflection and restored in finally. If they were left switched on, other tests would
            // keep writing trace lines to this file.
            FieldInfo on = typeof(Logger).GetField("m_bLogAllMessageCalls", BindingFlags.NonPublic | BindingFlags.Static);
            FieldInfo file = typeof(Logger).GetField("s_allCommonAPICallLog", BindingFlags.NonPublic | BindingFlags.Static);
            // A Guid in the file name keeps repeated or parallel runs from reading each other's
            // lines.
            string log = Path.Combine(Path.GetTempPath(), "CommonAPICalls_test_" + Guid.NewGuid().ToString("N") + ".txt");
            object oldOn = on.GetValue(null), oldFile = file.GetValue(null);
            try
            {
                on.SetValue(null, true);
                file.SetValue(null, log);

                // ScanFor ran before tracing was switched on, so only these two calls are traced.
                // The Name read writes a GET line, and startIdentification writes a CALL line for
                // FlashLed with the value On.
                string name = device.Name;
                device.startIdentification();

                string[] lines = File.ReadAllLines(log);
                Assert.Equal(2, lines.Length);
                Assert.EndsWith(" - GET: Device.Name =   Left;", lines[0]);
                Assert.EndsWith(" - CALL: Device.FlashLed() =  On;", lines[1]);
            }
            finally
            {
                on.SetValue(null, oldOn);
                file.SetValue(null, oldFile);
                File.Delete(log);
            }
        }
    }
}
