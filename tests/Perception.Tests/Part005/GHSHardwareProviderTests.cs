using System.Linq;
using Perception.ILO.Engine;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.GHS;
using Perception.PowerWizard.Interfaces;
using Xunit;

namespace Perception.Tests.Part005
{
    public class GHSHardwareProviderTests
    {
        [Fact]
        public void ANewSetupCollectsTheGHSPluginsThroughMEF()
        {
            using (var setup = new PowerWizardSetup(PWTemplateType.NewGenSymCXT))
            {
                IPWSetup pwSetup = setup;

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
                recorder.Channels.Add("A01").AmplifierType = PerceptionCommon.AmplifierType.AmplifierType_V;
                recorder.TimerCounterChannels.Add("T01");
                recorder.TimerCounterChannels.Add("T02");
                CtrlEventChannel events = recorder.EventChannels.Add("Events");
                for (int n = 1; n <= 12; n++)
                    events.EventBits.Add("E" + n);

                using (var provider = new GHSPowerWizardHardwareProvider())
                {
                    IPWHardwareProvider hardware = provider;
                    hardware.TemplateType = PWTemplateType.NewGenSymCXT;
                    hardware.Intialize();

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
    }
}
