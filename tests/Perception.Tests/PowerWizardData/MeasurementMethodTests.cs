/*
 * Tests PowerWizard measurement methods against demo hardware. DemoHardwareManager builds a fresh
 * hardware manager that holds one registered demo channel provider. Each test creates a method
 * from its info class with that hardware. The tests then check the possible config setups offered,
 * the channels of a chosen setup, how a setup takes its entries out of a configuration dictionary,
 * and how a current sensor is validated.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Perception.Interfaces;
using Perception.MU.Interfaces;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Data.MeasurementMethods;
using Perception.PowerWizard.Data.PowerWizardChannels;
using Perception.PowerWizard.Interfaces;
using Xunit;

namespace Perception.Tests.PowerWizardData
{
    public class MeasurementMethodTests
    {
        /// <summary>
        /// The demo channels are generated before the provider is registered, and every call builds
        /// a new manager, so tests do not share channels.
        /// </summary>
        static IPWHardwareManager DemoHardwareManager()
        {
            IPWHardwareManager hardware = new PowerWizardHardwareManager();
            var demo = new DemoPowerWizardChannelProvider();
            demo.GenerateDemoChannels();
            hardware.RegisterChannelProvider(demo);
            return hardware;
        }

        [Fact]
        public void AMeasurementMethodTakesAPossibleChannelSetupAndShowsItsConnectionDiagram()
        {
            IPWHardwareManager hardware = DemoHardwareManager();

            IPWMeasurementMethodInfo info = new DC1PhaseMMInfo();
            IPWMeasurementMethod method = info.CreateMeasurementMethod(hardware, null);

            var possible = method.PossibleConfigSetups;
            Assert.NotEmpty(possible);
            // The first offered setup is chosen; method.ConfigSetup then holds the setup built
            // from it.
            method.CreateConfigSetup(possible[0]);

            IPWConfigSetup setup = method.ConfigSetup;
            Assert.True(setup.Valid);
            // Single demands exactly one current and one voltage channel for the single-phase DC
            // method.
            IPWChannel current = setup.GetChannels(PWChannelType.Current).Single();
            IPWChannel voltage = setup.GetChannels(PWChannelType.Voltage).Single();
            Assert.NotSame(current, voltage);
            // The chosen current channel refers back to its setup and is marked in use.
            Assert.Same(setup, current.Setup);
            Assert.True(current.InUse);

            // ConnectionDiagram is used as a WinForms control here and is disposed when the block
            // ends.
            using (var diagram = (Control)method.ConnectionDiagram)
            {
                Assert.NotNull(diagram);
            }
        }

        [Fact]
        public void AThreePhaseSetupIsOfferedOnlyWithThreeDistinctCurrentAndVoltageChannels()
        {
            IPWHardwareManager hardware = DemoHardwareManager();

            IPWMeasurementMethod method = ((IPWMeasurementMethodInfo)new AC3Phase_Phase2NeutralMMInfo()).CreateMeasurementMethod(hardware, null);

            Assert.NotEmpty(method.PossibleConfigSetups);
            foreach (IPWConfigSetupInfo possible in method.PossibleConfigSetups)
            {
                var currents = possible.GetChannels(PWChannelType.Current);
                var voltages = possible.GetChannels(PWChannelType.Voltage);
                Assert.Equal(3, currents.Count);
                Assert.Equal(3, voltages.Count);
                // Six distinct channels among three currents and three voltages mean that no
                // channel fills two roles.
                Assert.Equal(6, currents.Concat(voltages).Distinct().Count());
            }
        }

        [Fact]
        public void AConfigSetupTakesTheEntriesItHandlesOutOfTheConfigurationItIsGiven()
        {
            IPWMeasurementMethod method = ((IPWMeasurementMethodInfo)new DC1PhaseMMInfo()).CreateMeasurementMethod(DemoHardwareManager(), null);
            method.CreateConfigSetup(method.PossibleConfigSetups[0]);
            IPWConfigSetup setup = method.ConfigSetup;

            Dictionary<string, string> config = null;
            // config is null on entry; GetConfig fills it through the ref parameter, and it must
            // end up non-empty.
            setup.GetConfig(ref config);
            Assert.NotEmpty(config);
            // A key that no setup handles is added, to show what SetConfig leaves behind.
            config["Block1.Output1!NoSuchSetting"] = "1";

            setup.SetConfig(ref config);

            // SetConfig removes each entry it handles, so only the unknown key remains.
            Assert.Equal(new[] { "Block1.Output1!NoSuchSetting" }, config.Keys);
        }

        [Fact]
        public void ACurrentTransducerWhoseBurdenResistorIsNotInTheCatalogueIsReportedAsASensorFailure()
        {
            IPWMeasurementMethod method = ((IPWMeasurementMethodInfo)new DC1PhaseMMInfo()).CreateMeasurementMethod(DemoHardwareManager(), null);
            method.CreateConfigSetup(method.PossibleConfigSetups[0]);
            var current = (IPWCurrentChannel)method.ConfigSetup.GetChannels(PWChannelType.Current).Single();
            // The method object itself also provides the electrical settings used for sensor
            // validation.
            var settings = (IMUSettingsElectrical)method;

            // The catalogue has the CTS200ID and the 1.0 Ohm burden resistor, not a 0.5 Ohm one.
            current.Sensor = "CTS200ID HBR 1.0";
            // Phase 1 current with the 1.0 Ohm burden resistor validates, and reason is not
            // checked here.
            Assert.True(settings.ValidatePhaseSideMUSensor(PWSignalType.Current, 1, out ProblemType? reason));

            current.Sensor = "CTS200ID HBR 0.5";
            // The 0.5 Ohm variant fails and gives RTFDBMUSensorFailure as its reason.
            Assert.False(settings.ValidatePhaseSideMUSensor(PWSignalType.Current, 1, out reason));
            Assert.Equal(ProblemType.RTFDBMUSensorFailure, reason);
        }

        [Fact]
        public void TheSinglePhaseACMethodOffersSetupsOfOneCurrentAndOneVoltageChannel()
        {
            IPWHardwareManager hardware = DemoHardwareManager();

            IPWMeasurementMethod method = ((IPWMeasurementMethodInfo)new AC1PhaseMMInfo()).CreateMeasurementMethod(hardware, null);

            // The single-phase AC method reports a phase count of 1, and every setup it offers has
            // exactly one current and one voltage channel.
            Assert.Equal(1, ((IPWPhaseChangingMeasurementMethod)method).PhaseCount);
            Assert.NotEmpty(method.PossibleConfigSetups);
            foreach (IPWConfigSetupInfo possible in method.PossibleConfigSetups)
            {
                Assert.Single(possible.GetChannels(PWChannelType.Current));
                Assert.Single(possible.GetChannels(PWChannelType.Voltage));
            }
        }
    }
}
