using Perception.ILO.Engine;
using Perception.PowerWizard.GHS;
using Perception.PowerWizard.Interfaces;
using Xunit;

namespace Perception.Tests.Part005
{
    public class GHSAcquisitionTests
    {
        [Fact]
        public void TheFastPowerGroupOffersTheRatesTheRealTimeFormulasCanTake()
        {
            CtrlGroups groups = CtrlAcquisitionSystemFactory.Create().Groups;
            // Set up before the system holds it, so that no other test's provider still listening narrows it first.
            var fast = new CtrlGroup("ePowerGroup") { MaxRTFDBSampleRate = 2e6 };
            fast.SetCapabilities(CtrlGroupCapabilities.ccAvailableSamplingSpeeds,
                new Capabilities(CtrlSettingUsage.Writeable, new object[] { 1e3, 20e3, 100e3, 1e6, 10e6 }));
            groups.Add(fast);
            try
            {

                using (var provider = new GHSPowerWizardHardwareProvider())
                {
                    IPWHardwareProvider hardware = provider;
                    hardware.Intialize();

                    // Below 50 kS/s and above the group's real-time formula maximum are not offered; the 5 MS/s
                    // default is clipped to the highest rate offered.
                    Assert.Equal(new[] { 100e3, 1e6 }, hardware.AvailableAcquisitionSampleRatesFast);
                    Assert.Equal(1e6, hardware.AcquisitionSampleRateFast);
                    Assert.Equal(1e6, fast.HighSamplingFrequency);

                    hardware.AcquisitionSampleRateFast = 900e3;
                    Assert.Equal(100e3, fast.HighSamplingFrequency);
                }
            }
            finally
            {
                groups.RemoveGroup(fast);
            }
        }

        [Fact]
        public void TheAcquisitionStateRunsAndStopsAllRecorders()
        {
            CtrlGroup all = CtrlAcquisitionSystemFactory.Create().Groups.GroupAll;
            using (var provider = new GHSPowerWizardHardwareProvider())
            {
                IPWHardwareProvider hardware = provider;
                try
                {
                    hardware.AcquisitionState = PWAcquisitionState.Record;
                    Assert.True(all.Running && all.StorageActive);

                    all.Stop();
                    Assert.Equal(PWAcquisitionState.Idle, hardware.AcquisitionState);

                    hardware.AcquisitionState = PWAcquisitionState.Preview;
                    Assert.True(all.Running && !all.StorageActive);
                    Assert.Equal(PWAcquisitionState.Preview, hardware.AcquisitionState);
                }
                finally
                {
                    all.Stop();
                }
            }
        }
    }
}
