using System.Linq;
using Perception.Tests.SetpointData;
using Xunit;

namespace Perception.Tests.PowerWizardData
{
    public class DemoChannelProviderTests
    {
        [Fact]
        public void TheManualScreenshotsSwitchGivesANewSetupTheEightDemoChannels()
        {
            // The switch words are passed as they stand; the expected counts are six
            // voltage-and-current and two speed-and-torque channels.
            string[] channels = SetpointDemoDataTests.RunDemoHost("powerwizard manualscreenshots");

            Assert.Equal(8, channels.Length);
            Assert.Equal(6, channels.Count(c => c == "DemoPowerWizardChannelVoltageAndCurrent"));
            Assert.Equal(2, channels.Count(c => c == "DemoPowerWizardChannelDigitalSpeedAndTorque"));
        }

        [Fact]
        public void WithoutTheSwitchANewSetupHasNoDemoChannels()
        {
            // Without "manualscreenshots", no channel name may start with "Demo".
            Assert.DoesNotContain(SetpointDemoDataTests.RunDemoHost("powerwizard"), c => c.StartsWith("Demo"));
        }
    }
}
