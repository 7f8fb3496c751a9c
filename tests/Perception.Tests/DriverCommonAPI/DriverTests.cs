/*
 * Tests that drive DrvCommonConfigurationMonitor, through the Monitor subclass, against units
 * added to StandInDevices. Poll starts a scan and waits for NewMainframe events, whose connection
 * XML the constructor's handler collects under a lock. Connect turns one XML into a connected
 * DrvQXMainframe, whose recorders deliver data, settings and rates. The tests also cover firmware
 * checks, network setup, reboot, identification and connection status. xUnit calls Dispose after
 * each test, which releases the monitor before the devices.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Hbm.Api.Common.Entities.Connectors;
using Hbm.Api.Common.Enums;
using Hbm.Api.QuantumX;
using Perception.CommonApi.APIWrapper.Interfaces;
using Perception.Driver.Base;
using Perception.Driver.CommonAPI;
using Perception.Tests.CommonApiWrapper;
using PerceptionDriver;
using Xunit;

namespace Perception.Tests.DriverCommonAPI
{
    public class DriverTests : IDisposable
    {
        /// <summary>
        /// The driver as the engine loads it; the firmware package path is given with the host's
        /// directory separator, from the test's output folder.
        /// </summary>
        private class Monitor : DrvCommonConfigurationMonitor
        {
            /// <summary>
            /// When set, this replaces the computed package path entirely; tests point it at a
            /// missing or an older package.
            /// </summary>
            public string FirmwareFile;

            protected override string GetFirmwarePath(string NameOrAddress)
            {
                // The driver looks beside its own file, which the test runner may have shadow-copied:
                // the same place relative to the test's output folder.
                string driverFolder = Path.GetDirectoryName(typeof(DrvCommonConfigurationMonitor).Assembly.Location);
                // This strips the driver folder and its separator to get the package path relative
                // to the driver. For example, folder "D" and path "D\a\b" give "a\b".
                string relative = base.GetFirmwarePath(NameOrAddress).Substring(driverFolder.Length + 1);
                string beside = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, relative);
                // Backslashes become the host separator, so the path also works where the
                // separator is '/'.
                return FirmwareFile ?? beside.Replace('\\', Path.DirectorySeparatorChar);
            }
        }

        private readonly StandInDevices m_devices = new StandInDevices();
        private readonly Monitor m_monitor = new Monitor();
        /// <summary>
        /// This holds the XML of each reported mainframe in the order reported. It is shared
        /// between the event handler and Poll.
        /// </summary>
        private readonly List<string> m_newMainframes = new List<string>();

        public DriverTests()
        {
            // The lock matches the one in Poll, because the event can arrive while Poll copies the
            // list.
            m_monitor.NewMainframe += (xml, name) => { lock (m_newMainframes) { m_newMainframes.Add(xml); } };
        }

        public void Dispose()
        {
            m_monitor.Dispose();
            m_devices.Dispose();
        }

        private List<string> Poll(int expected)
        {
            // Poll waits for at least the expected count, then 100 ms more so that extra reports
            // show up. Tests such as the first one then assert the exact count.
            m_monitor.PollForMainframes();
            Assert.True(WaitFor(() => m_newMainframes.Count >= expected), "mainframes not reported");
            Thread.Sleep(100);
            lock (m_newMainframes) { return m_newMainframes.ToList(); }
        }

        /// <summary>
        /// This returns false after 10 s instead of throwing, so callers assert with their own
        /// message.
        /// </summary>
        private static bool WaitFor(Func<bool> condition)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > 10000)
                    return false;
                Thread.Sleep(20);
            }
            return true;
        }

        private string XmlOf(List<string> xmls, string uuid)
        {
            // Single throws when no XML, or more than one, contains the UUID.
            return xmls.Single(x => x.Contains(uuid));
        }

        private DrvQXMainframe Connect(string xml)
        {
            IDrvCtrlMainFrame mainframe;
            m_monitor.GetMainframe(xml, out mainframe);
            mainframe.Connect();
            return (DrvQXMainframe)mainframe;
        }

        [Fact]
        public void PollReportsEachFoundMainframeOncePerName()
        {
            m_devices.Add("0009E5000001", "MX1609", "Left");
            m_devices.Add("0009E5000002", "MX471", "Right");
            m_devices.Add("0009E5000003", "MX809", "Left");

            // Two units share the name "Left", so only one of them is reported and just two XMLs
            // arrive.
            List<string> xmls = Poll(2);

            Assert.Equal(2, xmls.Count);
            Assert.Contains(xmls, x => x.Contains("0009E5000001") && x.Contains("MX1609"));
            Assert.Contains(xmls, x => x.Contains("0009E5000002") && x.Contains("MX471"));
        }

        [Fact]
        public void FactoryPicksTheHandlerForTheModuleType()
        {
            // Each UUID is built from the model, and the model also serves as the name.
            foreach (string model in new[] { "MX1609", "MX471", "MX809", "MX1601" })
                m_devices.Add("UUID" + model, model, model);
            DrvCommonMFFactory factory = new DrvCommonMFFactory();
            // This maps each scanned unit's module type to the handler the factory makes for it.
            Dictionary<string, DrvQXScannedMF> handlers = WCommonApiFactory.Instance.CommonApiEnvironment.Scan()
                .Cast<IQXDevice>().ToDictionary(d => d.ModuleType, d => factory.Create(d));

            Assert.IsType<DrvQuantumScannedMF_MX1609>(handlers["MX1609"]);
            Assert.IsType<DrvQuantumScannedMF_MX471>(handlers["MX471"]);
            Assert.IsType<DrvQuantumScannedMF_MX809>(handlers["MX809"]);
            // A module type without its own handler gets the generic one.
            Assert.IsType<DrvQuantumScannedMF_Generic>(handlers["MX1601"]);
            Assert.False(factory.IsSupportedType("CX22B"));
            Assert.True(factory.IsSupportedType("MX840B"));

            string mx471b = XMLHelper.CreateConnectionXML("id", "MX471B", "n", "127.0.0.2", "UUIDMX471");
            // A "B" variant of MX471 still gets the MX471 mainframe when created with the MX471
            // handler.
            Assert.IsType<DrvQuantumMainframe_MX471>(DrvCommonMFFactory.CreateMainframe(mx471b, m_monitor, handlers["MX471"]));
            string mx1601 = XMLHelper.CreateConnectionXML("id", "MX1601", "n", "127.0.0.2", "UUIDMX1601");
            Assert.IsType<DrvQuantumMainframe_Generic>(DrvCommonMFFactory.CreateMainframe(mx1601, m_monitor, handlers["MX1601"]));
        }

        [Fact]
        public void AcquisitionDeliversTheUnitsValuesInBlocks()
        {
            QuantumXDevice unit = m_devices.Add("0009E5000001", "MX1609", "Left");
            DrvQXMainframe mainframe = Connect(Poll(1)[0]);
            DrvRecorder recorder = (DrvRecorder)mainframe.GetRecorder(0);
            // This is the first signal of the first channel on the first connector.
            var signal = unit.Connectors[0].Channels[0].Signals[0];

            Assert.True(m_monitor.UpdateRecordingState(Recording_State.eMeasureRunning));
            signal.PendingValues.AddRange(new[] { 1.0, 2.0, 3.0 });
            // PrepareData moves pending values into the recorder, and GetData returns them as
            // blocks.
            m_monitor.PrepareData();
            DataBlock[] first = recorder.GetData();
            signal.PendingValues.AddRange(new[] { 4.0, 5.0 });
            m_monitor.PrepareData();
            DataBlock[] second = recorder.GetData();

            SyncDataBlock block = Assert.IsType<SyncDataBlock>(Assert.Single(first));
            Assert.Equal(new[] { 1.0, 2.0, 3.0 }, block.Data);
            Assert.Equal(0.0, block.StartTimeRelative, 9);
            // Trace: three samples at 0.01 s run from 0 to 0.02, so the next block starts at 0.03.
            Assert.Equal(0.02, block.EndTimeRelative, 9);
            Assert.Equal(0.01, block.SampleInterval, 9);
            // The absolute start is in UTC and close to the time of the test.
            Assert.True(Math.Abs((DateTime.UtcNow - block.StartTimeAbsolute).TotalMinutes) < 1);
            Assert.Equal(new[] { 4.0, 5.0 }, second.Single().Data);
            Assert.Equal(0.03, second.Single().StartTimeRelative, 9);

            // Once the state is invalid, the pending 6.0 is not delivered.
            Assert.True(m_monitor.UpdateRecordingState(Recording_State.eMeasureInvalid));
            signal.PendingValues.Add(6.0);
            m_monitor.PrepareData();
            Assert.Empty(recorder.GetData());
        }

        [Fact]
        public void StartWithoutSignalsNotifiesTheUserAndStaysUsable()
        {
            QuantumXDevice unit = m_devices.Add("0009E5000001", "MX1609", "Left");
            // With no connectors, the unit has no signals to subscribe.
            unit.Connectors.Clear();
            Connect(Poll(1)[0]);
            StringWriter trace = new StringWriter();
            TextWriterTraceListener listener = new TextWriterTraceListener(trace);
            Trace.Listeners.Add(listener);
            try
            {
                Assert.True(m_monitor.UpdateRecordingState(Recording_State.eMeasureRunning));
                listener.Flush();
                // The message is written to the trace by its resource keys, and the recording
                // state still reads running.
                Assert.Contains("IDS_START_ACQUISITION_ERROR_CAPTION: IDS_START_ACQUISITION_ERROR_MSG", trace.ToString());
                Assert.Contains("Number of signals subscribed is: 0", trace.ToString());
                Assert.Equal(Recording_State.eMeasureRunning, m_monitor.CurrentRecordingState);
            }
            finally
            {
                Trace.Listeners.Remove(listener);
            }
        }

        [Fact]
        public void FirmwareMustMatchThePackageBesideTheDriver()
        {
            m_devices.Add("0009E5000001", "MX1609", "Same", "4.12.32.0");
            m_devices.Add("0009E5000002", "MX1609", "Older", "4.12.31.0");
            m_devices.Add("0009E5000003", "MX1609", "Newer", "4.13.0.0");
            m_devices.Add("0009E5000004", "MX1609", "Unknown", "");
            // Only the version equal to the package passes, whether the unit is older or newer. An
            // empty version passes.
            List<string> xmls = Poll(4);

            Assert.True(m_monitor.CompatibleVersions(XmlOf(xmls, "0009E5000001")));
            Assert.False(m_monitor.CompatibleVersions(XmlOf(xmls, "0009E5000002")));
            Assert.False(m_monitor.CompatibleVersions(XmlOf(xmls, "0009E5000003")));
            // A version that cannot be read leaves the unit usable.
            Assert.True(m_monitor.CompatibleVersions(XmlOf(xmls, "0009E5000004")));

            m_monitor.FirmwareFile = Path.Combine(Path.GetTempPath(), "missing.pEsw");
            // A missing package file raises a COMException carrying this error code rather than
            // returning false.
            COMException e = Assert.Throws<COMException>(() => m_monitor.CompatibleVersions(XmlOf(xmls, "0009E5000002")));
            Assert.Equal(unchecked((int)0x81004041), e.ErrorCode);
        }

        [Fact]
        public void FirmwareRulesForMX471AndBHardware()
        {
            // An MX471 with extension C fails when its 4.11 is older than the package and passes
            // when its 4.13 is newer.
            m_devices.Add("0009E5000001", "MX471", "C-below", "4.11.0.0").Extension = "C";
            m_devices.Add("0009E5000002", "MX471", "C-above", "4.13.0.0").Extension = "c";
            QuantumXDevice b = m_devices.Add("0009E5000003", "MX1609", "B-303", "4.0.0.0");
            b.Extension = "B";
            // B hardware 3.03 passes despite running 4.0, while 3.02 below fails.
            b.HardwareVersion = "3.03";
            QuantumXDevice b2 = m_devices.Add("0009E5000004", "MX1609", "B-302", "4.0.0.0");
            b2.Extension = "B";
            b2.HardwareVersion = "3.02";
            List<string> xmls = Poll(4);

            // Units that may run newer firmware only mismatch when the package is newer.
            Assert.False(m_monitor.CompatibleVersions(XmlOf(xmls, "0009E5000001")));
            Assert.True(m_monitor.CompatibleVersions(XmlOf(xmls, "0009E5000002")));
            // B hardware from 3.03 on is not upgraded.
            Assert.True(m_monitor.CompatibleVersions(XmlOf(xmls, "0009E5000003")));
            Assert.False(m_monitor.CompatibleVersions(XmlOf(xmls, "0009E5000004")));

            // A package older than 4.2 may not go onto an MX471.
            m_monitor.FirmwareFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "DriverCommonAPI", "QuantumX_4.1.pEsw");
            // With the 4.1 package, the unit at 4.11 that failed above now passes.
            Assert.True(m_monitor.CompatibleVersions(XmlOf(xmls, "0009E5000001")));
        }

        [Fact]
        public void AUnitThatMayRunNewerFirmwareTakesAnOlderPackageWithAHigherMinorNumber()
        {
            // A unit on 5.0 passes against the 4.12 package.
            m_devices.Add("0009E5000001", "MX471", "C-major", "5.0.0.0").Extension = "c";
            List<string> xmls = Poll(1);

            // The package (4.12) is older than the unit's 5.0.
            Assert.True(m_monitor.CompatibleVersions(XmlOf(xmls, "0009E5000001")));
        }

        [Fact]
        public void NetworkSetupWaitsForTheUnitToReturnWithTheNewAddress()
        {
            QuantumXDevice unit = m_devices.Add("0009E5000001", "MX1609", "Left");
            Poll(1);
            List<string> changed = new List<string>();
            m_monitor.NetworkInformationChanged += (name, xml, mask, mac, rate, sync) => changed.Add(xml);

            // Manual setup writes the new address to the unit, and NetworkInformationChanged fires
            // once with XML containing it.
            Assert.Equal(PlazaNetworkConfigResult.ePNC_NoError,
                m_monitor.ConfigureNetwork("0009E5000001", PlazaNetworkIDMethod.ePNIDM_Manual, "127.0.0.9", "255.255.0.0"));
            Assert.Equal("127.0.0.9", ((Hbm.Api.Common.Entities.ConnectionInfos.StreamingConnectionInfo)unit.ConnectionInfo).IpAddress);
            Assert.Contains("127.0.0.9", Assert.Single(changed));

            Assert.Equal(PlazaNetworkConfigResult.ePNC_NoError,
                m_monitor.ConfigureNetwork("0009E5000001", PlazaNetworkIDMethod.ePNIDM_AutoIP, "", ""));
            // AutoIP is applied to the unit as Dhcp.
            Assert.Equal(NetworkSettingsConfiguration.Dhcp, ((Hbm.Api.Common.Entities.ConnectionInfos.StreamingConnectionInfo)unit.ConnectionInfo).NetworkConfiguration);

            // A UUID that no scan found gives ePNC_Error.
            Assert.Equal(PlazaNetworkConfigResult.ePNC_Error,
                m_monitor.ConfigureNetwork("0009E5009999", PlazaNetworkIDMethod.ePNIDM_Manual, "127.0.0.9", "255.255.0.0"));
        }

        [Fact]
        public void RebootedUnitIsReportedGoneAndBackAgain()
        {
            QuantumXDevice unit = m_devices.Add("0009E5000001", "MX1609", "Left");
            string xml = Poll(1)[0];
            List<string> gone = new List<string>();
            m_monitor.MainframeDisconnected += (x, name) => gone.Add(name);
            // A short scan interval lets the rebooted unit be found again within WaitFor's 10 s.
            m_monitor.IntervalBetweenScanForMainframesInMs = 100;

            m_monitor.Reboot(xml, "");

            // The reboot reaches the unit once, reports it gone by name, and a second NewMainframe
            // follows.
            Assert.Equal(1, unit.RebootCount);
            Assert.Equal(new[] { "Left" }, gone);
            Assert.True(WaitFor(() => m_newMainframes.Count == 2), "rebooted unit not reported back");
        }

        [Fact]
        public void IdentificationFlashesTheScannedUnit()
        {
            QuantumXDevice unit = m_devices.Add("0009E5000001", "MX1609", "Left");
            Poll(1);

            Assert.Equal(PlazaIdentificationMethod.ePIM_Flash, m_monitor.CanIdentifyHardware());
            m_monitor.StartMainframeIndentification("0009E5000001");
            // Starting identification turns the unit's LED flashing on, and ending it turns the
            // flashing off.
            Assert.Equal(LedFlashMode.On, unit.LedFlashMode);
            m_monitor.EndMainframeIndentification("0009E5000001");
            Assert.Equal(LedFlashMode.Off, unit.LedFlashMode);
        }

        [Fact]
        public void ChannelSettingsAndSampleRatesComeFromTheUnit()
        {
            QuantumXDevice unit = m_devices.Add("0009E5000001", "MX1609", "Left");
            // This adds a second channel with a thermocouple sensor and one synchronous signal,
            // plus a connector B with no channels.
            unit.Connectors[0].Channels.Add(new Hbm.Api.QuantumX.Channels.QuantumXAnalogInChannel("") { Sensor = new Hbm.Api.SensorDB.Entities.Sensors.ThermoCoupleSensor() });
            unit.Connectors[0].Channels[1].Signals.Add(new Hbm.Api.Common.Entities.Signals.Signal("s", 10.0, SynchronousMode.Synchronous));
            unit.Connectors.Add(new Connector("B"));
            DrvQXMainframe mainframe = Connect(Poll(1)[0]);
            DrvRecorder recorder = (DrvRecorder)mainframe.GetRecorder(0);

            CommonChannelSettingsBlock named = recorder.Channels[0].GetCommonSettings();
            Assert.Equal("Left In1", named.Name.Value);
            Assert.True(named.Enabled.Value);
            Assert.Equal(3, named.SignalConditionerType.Value);
            // The added channel, which has no name, is listed as "Ch A1".
            Assert.Equal("Ch A1", recorder.Channels[1].GetCommonSettings().Name.Value);

            PlazaSettingUsage usage = default(PlazaSettingUsage);
            double lower = 0, upper = 0;
            double[] rates = null;
            PlazaEntryEnabled[] enabled = null;
            recorder.GetSamplingRateCapabilities(true, ref usage, ref lower, ref upper, ref rates, ref enabled);
            // Recorder 0 reports one fixed rate of 100, given as the lower bound too.
            Assert.Equal(PlazaSettingUsage.PALZA_SETTING_FIXED, usage);
            Assert.Equal(new[] { 100.0 }, rates);
            Assert.Equal(100.0, lower);

            ((DrvRecorder)mainframe.GetRecorder(1)).GetSamplingRateCapabilities(false, ref usage, ref lower, ref upper, ref rates, ref enabled);
            // Connector B has no channels, so its recorder reports an invalid setting and no
            // rates.
            Assert.Equal(PlazaSettingUsage.PALZA_SETTING_INVALID, usage);
            Assert.Empty(rates);
        }

        [Fact]
        public void ConnectionStatusFlagsDuplicateNamesAndBadAddresses()
        {
            m_devices.Add("0009E5000001", "MX1609", "Left");
            m_devices.Add("0009E5000002", "MX1609", "Left");
            // This address is reported as a wrong IP configuration.
            m_devices.Add("0009E5000003", "MX1609", "Right", ip: "127.0.0.0");
            m_devices.Add("0009E5000004", "MX1609", "Fine", ip: "127.0.0.4");
            // The two units named "Left" are reported once, so three XMLs are expected.
            Poll(3);

            PlazaCommunicationStatus status;
            // The status lookup takes the MAC with dashes or colons and in either case:
            // "00-09-E5-00-00-01" is UUID 0009E5000001.
            m_monitor.GetConnectionStatus("00-09-E5-00-00-01", out status);
            Assert.Equal(PlazaCommunicationStatus.ePCS_DevicesMultipleMainframesWithName, status);
            m_monitor.GetConnectionStatus("00:09:e5:00:00:03", out status);
            Assert.Equal(PlazaCommunicationStatus.ePCS_DevicesWrongIpAddressConfig, status);
            m_monitor.GetConnectionStatus("00-09-E5-00-00-04", out status);
            // A unit with a unique name and a usable address reports ePCS_NexusNotInit.
            Assert.Equal(PlazaCommunicationStatus.ePCS_NexusNotInit, status);
        }

        [Fact]
        public void SimulatorSwitchReachesTheMainframeFactory()
        {
            DrvCommonMFFactory factory = new DrvCommonMFFactory();
            m_monitor.CommonMFFactory = factory;

            // The string "yes" does not switch the mode; only the boolean true reaches the
            // factory.
            m_monitor.DoTestCommand(PlazaTestCommand.ePTC_SimulatorMode, "yes", null);
            Assert.False(factory.SimulatorMode);
            m_monitor.DoTestCommand(PlazaTestCommand.ePTC_SimulatorMode, true, null);
            Assert.True(factory.SimulatorMode);
        }
    }
}
