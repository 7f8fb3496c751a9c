/*
 * Tests how the GHS Power Wizard hardware provider reflects the acquisition system. It covers the
 * offered fast sample rates, channels dropping out and returning on amplifier power errors, sensor
 * ranges restored by undo-zero, a NaN nominal torque when a sensor has no range, and acquisition
 * states mapped onto the group of all recorders. The acquisition system, its groups and the
 * SensorManager are reached through shared instances, so each test adds its own group, mainframes
 * or sensor database and removes them in a finally block or on Dispose. Hardware is configured
 * before the provider is constructed, and where a test reads rates or a template's channels,
 * Intialize runs first.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Perception.ILO.Engine;
using Perception.PowerWizard.GHS;
using Perception.PowerWizard.Interfaces;
using Perception.SensorManagement;
using PerceptionCommon;
using Xunit;

namespace Perception.Tests.PowerWizardGHS
{
    public class GHSAcquisitionTests
    {
        [Fact]
        public void TheFastPowerGroupOffersTheRatesTheRealTimeFormulasCanTake()
        {
            // These groups belong to the system every test reaches through the factory, so the
            // group added here has to come out again in the finally block.
            CtrlGroups groups = CtrlAcquisitionSystemFactory.Create().Groups;
            // Set up before the system holds it, so that no other test's provider still listening narrows it first.
            var fast = new CtrlGroup("ePowerGroup") { MaxRTFDBSampleRate = 2e6 };
            // Of these five writable speeds, 1e3 and 20e3 are under 50 kS/s and 10e6 is over the
            // group's MaxRTFDBSampleRate of 2e6, which leaves 100e3 and 1e6 to be offered.
            fast.SetCapabilities(CtrlGroupCapabilities.ccAvailableSamplingSpeeds,
                new Capabilities(CtrlSettingUsage.Writeable, new object[] { 1e3, 20e3, 100e3, 1e6, 10e6 }));
            groups.Add(fast);
            try
            {

                using (var provider = new GHSPowerWizardHardwareProvider())
                {
                    IPWHardwareProvider hardware = provider;
                    // The rate list and the current fast rate are read only after Intialize has
                    // run on the provider.
                    hardware.Intialize();

                    // Below 50 kS/s and above the group's real-time formula maximum are not offered; the 5 MS/s
                    // default is clipped to the highest rate offered.
                    Assert.Equal(new[] { 100e3, 1e6 }, hardware.AvailableAcquisitionSampleRatesFast);
                    Assert.Equal(1e6, hardware.AcquisitionSampleRateFast);
                    // The rate chosen by the provider is written through to the group, so the
                    // group's HighSamplingFrequency follows it.
                    Assert.Equal(1e6, fast.HighSamplingFrequency);

                    // 900e3 is not offered: it lies between the two offered rates, and the group
                    // is set to the lower one, 100e3, as asserted below.
                    hardware.AcquisitionSampleRateFast = 900e3;
                    Assert.Equal(100e3, fast.HighSamplingFrequency);
                }
            }
            finally
            {
                // Runs even when an assertion fails, so later tests find the system's groups as
                // they were.
                groups.RemoveGroup(fast);
            }
        }

        [Fact]
        public void ChannelsRecoveringFromAnAmplifierPowerErrorComeBackOneByOne()
        {
            // Disposing the fixture removes and disconnects the mainframe added here, after the
            // provider has been disposed.
            using (var engine = new GHSEngineFixture())
            {
                CtrlMainFrame mainFrame = engine.AddMainframe("GHS-5011");
                CtrlRecorder recorder = mainFrame.Recorders.Add("A");
                recorder.RecorderPartNumberEnum = (CtrlRecorderPartNumberType)210; // ARTEMiS M200
                recorder.Options.Add(CtrlRecorderOption.Advanced_Option);
                // Four voltage inputs, A01 to A04, which the provider lists as four
                // IPWVoltageChannel entries.
                for (int n = 1; n <= 4; n++)
                    recorder.Channels.Add("A0" + n).AmplifierType = AmplifierType.AmplifierType_V;

                using (var provider = new GHSPowerWizardHardwareProvider())
                {
                    IPWHardwareProvider hardware = provider;
                    Assert.Equal(4, hardware.Channels.OfType<IPWVoltageChannel>().Count());

                    // A module of four loses its amplifier power: its channels leave the wizard.
                    foreach (CtrlChannel channel in recorder.Channels)
                        channel.SetPowerControlSettings(CtrlChannelPowerControlSettingItem.None, false, false, CtrlChPowerStatus.CHPOWER_ERROR);
                    // The provider's channel list is re-read after the power status changes, with
                    // no new call to Intialize.
                    Assert.Empty(hardware.Channels.OfType<IPWVoltageChannel>());

                    // One channel recovers: it is back at once, the others still in error stay out.
                    recorder.Channels[1].SetPowerControlSettings(CtrlChannelPowerControlSettingItem.None, true, true, default(CtrlChPowerStatus));
                    // recorder.Channels[1] is the channel named A01, as this assertion shows, so
                    // the collection's index starts at 1.
                    Assert.Equal(new[] { "A01" }, hardware.Channels.OfType<IPWVoltageChannel>().Select(c => c.Name).ToArray());
                }
            }
        }

        [Fact]
        public void UndoZeroGivesAChannelWithASpreadsheetSensorTheSensorsVoltageRangeBack()
        {
            string path = OpenSensorDatabase();
            try
            {
                // A voltage sensor with an upper value of 10 and a lower value of -2, which the
                // channel is expected to take back after UndoZero.
                ISensor sensor = AddSensor(path, SensorType.VOLTAGE, "GHS divider");
                sensor.SetSetting(SensorSettingType.SST_VoltageUpper, 10.0);
                sensor.SetSetting(SensorSettingType.SST_VoltageLower, -2.0);

                using (var engine = new GHSEngineFixture())
                {
                    // The recorder is added before the provider is created, so the provider lists
                    // its voltage channel A01.
                    CtrlRecorder recorder = GHSEngineFixture.AddM003Recorder(engine.AddMainframe("GHS-5012"));
                    using (var provider = new GHSPowerWizardHardwareProvider())
                    {
                        var voltage = ((IPWHardwareProvider)provider).Channels.OfType<IPWVoltageChannel>().First(c => c.Name == "A01");
                        // The sensor is assigned by its UniqueName, and that makes the engine
                        // channel take its data from the spreadsheet, as the next assertion
                        // checks.
                        voltage.Sensor = sensor.UniqueName;
                        CtrlChannel channel = recorder.Channels[1];
                        Assert.Equal(CtrlChannelSensorDataSource.CSDS_Spreadsheet, channel.SensorDataSource);

                        ((IPWZeroChannel)voltage).UndoZero();

                        // After UndoZero the channel's upper and lower values are the sensor's 10
                        // and -2.
                        Assert.Equal(10.0, channel.UpperValue);
                        Assert.Equal(-2.0, channel.LowerValue);
                    }
                }
            }
            finally
            {
                // Closes the database and deletes its folder even when an assertion has failed.
                CloseSensorDatabase(path);
            }
        }

        [Fact]
        public void TheNominalTorqueOfATorqueSensorWithoutRangeIsNaN()
        {
            string path = OpenSensorDatabase();
            try
            {
                // A frequency sensor with both input range settings set to null, so it carries no
                // range.
                ISensor flange = AddSensor(path, SensorType.FREQUENCY, "GHS flange");
                flange.SetSetting(SensorSettingType.INPUTRANGE, null);
                flange.SetSetting(SensorSettingType.INPUTRANGE_LOWERVALUE, null);
                // A voltage sensor with no range settings written at all, used for the analog
                // torque channel.
                ISensor shaft = AddSensor(path, SensorType.VOLTAGE, "GHS shaft");

                using (var engine = new GHSEngineFixture())
                {
                    GHSEngineFixture.AddM003Recorder(engine.AddMainframe("GHS-5014"));
                    using (var provider = new GHSPowerWizardHardwareProvider())
                    {
                        IPWHardwareProvider hardware = provider;
                        // The template is set before Intialize; with NewGenSymCXT the provider
                        // lists a digital torque channel and analog torque channels.
                        hardware.TemplateType = PWTemplateType.NewGenSymCXT;
                        hardware.Intialize();

                        // Single throws unless exactly one digital torque channel is listed.
                        IPWDigitalTorqueChannel digital = hardware.Channels.OfType<IPWDigitalTorqueChannel>().Single();
                        digital.Sensor = flange.UniqueName;
                        // With no range on the sensor, NominalTorque is NaN rather than a number.
                        Assert.True(double.IsNaN(digital.NominalTorque));

                        IPWAnalogTorqueChannel analog = hardware.Channels.OfType<IPWAnalogTorqueChannel>().First(c => c.Name == "A01");
                        analog.Sensor = shaft.UniqueName;
                        Assert.True(double.IsNaN(analog.NominalTorque));
                    }
                }
            }
            finally
            {
                CloseSensorDatabase(path);
            }
        }

        /// <summary>A new writable sensor database in a folder of its own.</summary>
        private static string OpenSensorDatabase()
        {
            // A Guid folder per call keeps each test's database file apart from any other run's.
            string path = Path.Combine(Path.GetTempPath(), "GHSSensors_" + Guid.NewGuid().ToString("N"), "UserSensors.sdf");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // The assertion requires Open to report success before the test goes on.
            Assert.True(SensorManager.Instance.Open(path, false));
            // Polls LoadingDB every 50 ms, at most 600 times, so it waits about 30 s at most and
            // then returns even if loading has not finished.
            for (int i = 0; i < 600 && SensorManager.Instance.LoadingDB; i++)
                Thread.Sleep(50);
            return path;
        }

        private static ISensor AddSensor(string path, SensorType type, string name)
        {
            // Finds the database opened by OpenSensorDatabase by its path; First throws if no
            // database with that path is in the collection.
            ISensorDatabase database = SensorManager.Instance.DatabaseCollections.First(d => d.Path == path);
            ISensor sensor = SensorManager.Instance.CreateSensor(type, name);
            // The group is created in the test's own database, so the sensor is stored there and
            // goes away with that database.
            sensor.Group = database.Groups.CreateGroup("GHS");
            SensorManager.Instance.AddSensor(sensor);
            return sensor;
        }

        private static void CloseSensorDatabase(string path)
        {
            SensorManager.Instance.Close(path);
            // Deletes the whole temporary folder recursively, after the manager has closed the
            // database.
            Directory.Delete(Path.GetDirectoryName(path), true);
        }

        [Fact]
        public void TheAcquisitionStateRunsAndStopsAllRecorders()
        {
            // GroupAll is the group through which every recorder is run and stopped.
            CtrlGroup all = CtrlAcquisitionSystemFactory.Create().Groups.GroupAll;
            using (var provider = new GHSPowerWizardHardwareProvider())
            {
                IPWHardwareProvider hardware = provider;
                try
                {
                    // Record both runs the group and turns storage on.
                    hardware.AcquisitionState = PWAcquisitionState.Record;
                    Assert.True(all.Running && all.StorageActive);

                    // The group is stopped directly, not through the provider; the provider still
                    // reports Idle, so it reads its state from the group.
                    all.Stop();
                    Assert.Equal(PWAcquisitionState.Idle, hardware.AcquisitionState);

                    // Preview runs the group without storage.
                    hardware.AcquisitionState = PWAcquisitionState.Preview;
                    Assert.True(all.Running && !all.StorageActive);
                    Assert.Equal(PWAcquisitionState.Preview, hardware.AcquisitionState);
                }
                finally
                {
                    // Leaves acquisition stopped even when an assertion fails, so no later test
                    // starts with the recorders running.
                    all.Stop();
                }
            }
        }
    }
}
