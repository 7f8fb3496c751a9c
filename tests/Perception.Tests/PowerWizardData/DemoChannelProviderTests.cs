/*
 * Tests the demo PowerWizard channels. Two tests run a demo host with a command line through
 * SetpointDemoDataTests.RunDemoHost and check the channel type names it returns, with and without
 * the manualscreenshots switch. One test checks that a channel created after a disposal does not
 * repeat the name of a live one.
 */
using System;
using System.Linq;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Data.PowerWizardChannels;
using Perception.PowerWizard.Interfaces;
using Perception.Tests.SetpointData;
using Xunit;

namespace Perception.Tests.PowerWizardData
{
    public class DemoChannelProviderTests
    {
        [Fact]
        public void TheManualScreenshotsSwitchGivesANewSetupTheEightDemoChannels()
        {
            string[] channels = SetpointDemoDataTests.RunDemoHost("powerwizard manualscreenshots");

            Assert.Equal(8, channels.Length);
            // Six voltage-and-current channels and two speed-and-torque channels make the eight.
            Assert.Equal(6, channels.Count(c => c == "DemoPowerWizardChannelVoltageAndCurrent"));
            Assert.Equal(2, channels.Count(c => c == "DemoPowerWizardChannelDigitalSpeedAndTorque"));
        }

        [Fact]
        public void ADemoChannelMadeAfterAnotherIsDisposedIsNotNamedLikeALiveOne()
        {
            var owner = new DemoPowerWizardChannelOwner();
            IPWChannel first = new DemoPowerWizardChannelVoltageAndCurrent(owner, null);
            IPWChannel second = new DemoPowerWizardChannelVoltageAndCurrent(owner, null);
            ((IDisposable)first).Dispose();

            // After first is disposed, third must still differ from the live second in both name
            // and identification.
            IPWChannel third = new DemoPowerWizardChannelVoltageAndCurrent(owner, null);

            Assert.NotEqual(second.Name, third.Name);
            Assert.False(second.Identification.Equals(third.Identification));
        }

        [Fact]
        public void WithoutTheSwitchANewSetupHasNoDemoChannels()
        {
            // Without manualscreenshots, no reported channel type name may start with "Demo".
            Assert.DoesNotContain(SetpointDemoDataTests.RunDemoHost("powerwizard"), c => c.StartsWith("Demo"));
        }
    }
}
