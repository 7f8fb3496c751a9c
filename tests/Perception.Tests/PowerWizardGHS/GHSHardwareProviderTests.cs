/*
 * Checks that a PowerWizard setup takes up the GHS hardware provider, comment handler and
 * data-source manager. It also checks that the provider turns a recorder's analog, timer/counter
 * and event-bit channels into typed PowerWizard channels, and that only some recorder kinds give
 * channels at all. Each channel test builds its hardware in a GHSEngineFixture before it creates
 * the provider. It then calls Intialize and only after that reads Channels.
 */
using System.Linq;
using Perception.ILO.Engine;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.GHS;
using Perception.PowerWizard.Interfaces;
using Xunit;

namespace Perception.Tests.PowerWizardGHS
{
    public class GHSHardwareProviderTests
    {
        [Fact]
        public void ANewSetupCollectsTheGHSPluginsThroughMEF()
        {
            // The using block disposes the setup when the test ends, so no setup is left behind
            // for later tests.
            using (var setup = new PowerWizardSetup(PWTemplateType.NewGenSymCXT))
            {
                IPWSetup pwSetup = setup;

                // The match needs both the provider type and the Description "GHS", so a GHS
                // provider with another description would fail.
                Assert.Contains(pwSetup.PowerWizardHardwareManager.Providers, p => p is GHSPowerWizardHardwareProvider && p.Description == "GHS");
                Assert.IsType<GHSPowerWizardCommentHandler>(pwSetup.PowerWizardCommentHandler);
                Assert.IsType<GHSPowerWizardDataSourceManager>(pwSetup.PowerWizardDataSourceManager);
            }
        }

        [Fact]
        public void TheChannelsOfAnAllowedRecorderBecomePowerWizardChannels()
        {
            using (var engine = new GHSEngineFixture())
            {
                CtrlMainFrame mainFrame = engine.AddMainframe("GHS-5005");
                CtrlRecorder recorder = mainFrame.Recorders.Add("A");
                recorder.RecorderPartNumberEnum = CtrlRecorderPartNumberType.PN_M003;
                // The test expects exactly one voltage and one current channel in all, and it
                // checks the name only of the voltage one.
                recorder.Channels.Add("A01").AmplifierType = PerceptionCommon.AmplifierType.AmplifierType_V;
                // The order of the timer/counter channels matters: the first, T01, is expected as
                // the torque channel and the second, T02, as the speed channel.
                recorder.TimerCounterChannels.Add("T01");
                recorder.TimerCounterChannels.Add("T02");
                CtrlEventChannel events = recorder.EventChannels.Add("Events");
                // Twelve event bits are added, E1 to E12, and the test expects twelve event-bit
                // channels from them.
                for (int n = 1; n <= 12; n++)
                    events.EventBits.Add("E" + n);

                using (var provider = new GHSPowerWizardHardwareProvider())
                {
                    IPWHardwareProvider hardware = provider;
                    // The template type is set before Intialize, which the other channel test
                    // leaves out.
                    hardware.TemplateType = PWTemplateType.NewGenSymCXT;
                    hardware.Intialize();

                    // ToList takes one snapshot of the channels, so the several OfType queries
                    // below all read the same list.
                    var channels = hardware.Channels.ToList();
                    Assert.Single(channels.OfType<IPWVoltageChannel>());
                    Assert.Single(channels.OfType<IPWCurrentChannel>());
                    Assert.Equal("A01", channels.OfType<IPWVoltageChannel>().Single().Name);
                    Assert.Equal("T01", channels.OfType<IPWDigitalTorqueChannel>().Single().Name);
                    Assert.Equal("T02", channels.OfType<IPWDigitalSpeedChannel>().Single().Name);
                    Assert.Equal(12, channels.OfType<IPWEventBitChannel>().Count());
                }
            }
        }
    
        [Fact]
        public void OnlyRecordersThePowerWizardMayUseGiveChannels()
        {
            using (var engine = new GHSEngineFixture())
            {
                CtrlMainFrame mainFrame = engine.AddMainframe("GHS-5006");
                AddRecorder(mainFrame, "M003", CtrlRecorderPartNumberType.PN_M003);
                AddRecorder(mainFrame, "EOL", CtrlRecorderPartNumberType.PN_EOL4500);
                // This recorder is given a raw part-number value instead of a named one, and its
                // channel M004.1 is still expected.
                AddRecorder(mainFrame, "M004", (CtrlRecorderPartNumberType)300);
                AddRecorder(mainFrame, "Adv", CtrlRecorderPartNumberType.GN310_FAST).Options.Add(CtrlRecorderOption.Advanced_Option);
                AddRecorder(mainFrame, "MX", CtrlRecorderPartNumberType.PN_AutoDetect).RecorderType = "MX1609";
                AddRecorder(mainFrame, "MXB", CtrlRecorderPartNumberType.PN_AutoDetect).RecorderType = "MX1609B";
                AddRecorder(mainFrame, "CAN", CtrlRecorderPartNumberType.GN310_FAST).RecorderType = "CAN-Bus";
                AddRecorder(mainFrame, "GN610", CtrlRecorderPartNumberType.GN610_FAST);

                using (var provider = new GHSPowerWizardHardwareProvider())
                {
                    IPWHardwareProvider hardware = provider;
                    hardware.Intialize();

                    var names = hardware.Channels.Select(c => c.Name).OrderBy(n => n).ToList();
                    // MXB (type MX1609B) and GN610 (GN610_FAST) are missing from the sorted names,
                    // so those two recorders must give no channels. Adv and CAN are both
                    // GN310_FAST and differ only by an option or by RecorderType, yet both must
                    // give channels.
                    Assert.Equal(new[] { "Adv.1", "CAN.1", "EOL.1", "M003.1", "M004.1", "MX.1" }, names);
                }
            }
        }

        /// <summary>
        /// Each recorder gets one channel named after it plus ".1", so every expected channel name
        /// shows which recorder was let through.
        /// </summary>
        private static CtrlRecorder AddRecorder(CtrlMainFrame mainFrame, string name, CtrlRecorderPartNumberType partNumber)
        {
            CtrlRecorder recorder = mainFrame.Recorders.Add(name);
            recorder.RecorderPartNumberEnum = partNumber;
            recorder.Channels.Add(name + ".1");
            return recorder;
        }
    }
}
