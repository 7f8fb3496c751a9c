/*
 * Checks the power wizard's measurement-uncertainty providers against expected results. The
 * electrical tests put a GN610 mainframe on the engine through GHSEngineFixture and add a block
 * whose input point is measured DC single phase. They then use that method's electrical settings
 * either with an ElectricalMUDataProviderRel built by hand or with the provider that
 * GenerateFormulas makes. Expected figures come from running the same calculator or provider on
 * the same setpoint. Other tests use small nested providers with fixed samples and a fixed 1 W
 * uncertainty to check averaging, signal types and a request on empty data.
 */
using System.Collections.Generic;
using System.Linq;
using Perception.ILO.Engine;
using Perception.MU.Calculations;
using Perception.MU.Interfaces;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Data.DataHandling;
using Perception.PowerWizard.Data.MeasurementMethods;
using Perception.PowerWizard.Interfaces;
using Perception.SetpointData;
using Perception.Tests.PowerWizardGHS;
using Xunit;

namespace Perception.Tests.PowerWizardData
{
    public class MeasurementUncertaintyTests
    {
        /// <summary>A GN610 with the advanced option and two voltage channels on a new mainframe.</summary>
        private static void AddGN610WithTwoVoltageChannels(GHSEngineFixture engine, string mainframe)
        {
            // The fixture holds the new mainframe, so it is removed and disconnected when the test
            // disposes the engine; only recorder "A" is added to it.
            CtrlRecorder recorder = engine.AddMainframe(mainframe).Recorders.Add("A");
            recorder.RecorderPartNumberEnum = CtrlRecorderPartNumberType.GN610_FAST;
            recorder.Options.Add(CtrlRecorderOption.Advanced_Option);
            // Runs for n = 1 and 2 only, giving channels A01 and A02, both set to voltage
            // amplifiers.
            for (int n = 1; n <= 2; n++)
                recorder.Channels.Add("A0" + n).AmplifierType = PerceptionCommon.AmplifierType.AmplifierType_V;
        }

        /// <summary>The measurement point of a new block's input, measured DC single phase on its first config setup.</summary>
        private static IPWMeasurementPoint AddDC1PhasePoint(IPWSetup setup)
        {
            IPWBlock block = setup.Diagram.CreateBlock();
            // The created block is added to the diagram here and gets a single input named "in";
            // that input's measurement point is what the helper returns.
            setup.Diagram.Blocks.Add(block);
            block.Inputs.Add(new BlockConnector(block, "in"));
            IPWMeasurementPoint point = block.Inputs[0].MeasurementPoint;
            point.CreateMeasurementMethod(new DC1PhaseMMInfo(), setup.PowerWizardHardwareManager);
            // Takes the first possible config setup, so the DC single-phase method must offer at
            // least one for this hardware; an empty list throws here.
            point.MeasurementMethod.CreateConfigSetup(point.MeasurementMethod.PossibleConfigSetups[0]);
            return point;
        }

        [Fact]
        public void TheElectricalPowerUncertaintyOfASetpointIsTheMultiPhaseCalculatorsResult()
        {
            using (var engine = new GHSEngineFixture())
            {
                AddGN610WithTwoVoltageChannels(engine, "GHS-MU");

                // The setup is nested inside the engine's using block, so it is disposed before
                // the GN610 mainframe is removed.
                using (var powerWizardSetup = new PowerWizardSetup(PWTemplateType.Basic_Mains))
                {
                    IPWSetup setup = powerWizardSetup;
                    IPWMeasurementPoint point = AddDC1PhasePoint(setup);
                    // The cast throws unless the DC single-phase method implements the electrical
                    // uncertainty settings. The ambient range of 20 to 30 set next reappears below
                    // as 293.15 and 303.15, each value plus 273.15.
                    var settings = (IMUSettingsElectrical)point.MeasurementMethod;
                    settings.MinAmbientTemp = 20;
                    settings.MaxAmbientTemp = 30;

                    // The providers DC1PhaseMM hands over for its power, current and voltage, and a setpoint of their values.
                    var power = new SetpointValueDataProvider("P", "W");
                    var current = new SetpointValueDataProvider("I", "A");
                    var voltage = new SetpointValueDataProvider("U", "V");
                    IPWMUDataProvider mu = new ElectricalMUDataProviderRel(power, new[] { power }, new[] { current }, new[] { voltage },
                        new List<IPWDataProvider>(), null, settings, 0);
                    // A consistent operating point: 2 A at 50 V gives the 100 W of power.
                    var setpoint = new Setpoint(1.0);
                    setpoint.AddValue("P", 100.0, "W");
                    setpoint.AddValue("I", 2.0, "A");
                    setpoint.AddValue("U", 50.0, "V");

                    // The provider reports a percentage, as the later comparison with the relative
                    // uncertainty times 100 shows.
                    Assert.True(mu.GetMeasurementUncertainty(setpoint, out double value, out string error), error);

                    // The calculator gets each range as half its configured span: the current
                    // span, the voltage span and the first current channel amplifier span.
                    double currentRange = settings.CurrentSpan / 2.0, voltageRange = settings.VoltageSpan / 2.0, channelRange = settings.CurrentChannelAmplifierSpans[0] / 2.0;
                    Recorder gn610 = Recorders.Instance.GetRecorderByType(RecorderType.GN610);
                    // One phase built from the same settings and setpoint: 2.0 A and 50.0 V, the
                    // shunt the GN610 gives for the channel range, the first current sensor, CT
                    // calibration time and burden resistor, 303.15 and 293.15 (30 and 20 plus
                    // 273.15), 100 W, and current range times voltage range.
                    IMeasurement_Uncertainty expected = new MU_ElectricalMultiPhasePower(new List<Phase>
                    {
                        new Phase(RecorderType.GN610, 2.0, currentRange, channelRange, gn610.GetAmplifierShuntForCurrentRange(channelRange),
                            settings.Sensors[PWSignalType.Current].FirstOrDefault() as BaseVoltageCurrentSensor, settings.CTCalibrationTimes[0],
                            settings.BurdenResistors?.FirstOrDefault() as BurdenResistor, 0.0, settings.CurrentFilterFrequency, 0.0, 50.0, voltageRange,
                            303.15, 293.15, 100.0, currentRange * voltageRange),
                    });
                    // Calculate is given the 100 W power; if it fails, its error message is shown.
                    Assert.True(expected.Calculate(100.0, out error), error);
                    // Rules out a zero or runaway percentage before the comparison to 12 decimal
                    // places.
                    Assert.InRange(value, 1e-6, 100.0);
                    Assert.Equal(expected.Relative_Measurement_Uncertainty * 100, value, 12);
                }
            }
        }
            /// <summary>
            /// Checks the provider that GenerateFormulas wires up, not one built by hand.
            /// </summary>
            [Fact]
        public void TheRealTimeActivePowerOfTheGHSProviderIsTheValueProviderOfTheSetpointUncertainty()
        {
            using (var engine = new GHSEngineFixture())
            {
                AddGN610WithTwoVoltageChannels(engine, "GHS-MU-RT");

                using (var powerWizardSetup = new PowerWizardSetup(PWTemplateType.Basic_Mains))
                {
                    IPWSetup setup = powerWizardSetup;
                    IPWCycleProviderManager cycles = setup.CycleDetectorManager;
                    IPWMeasurementPoint point = AddDC1PhasePoint(setup);
                    // Uses the first available cycle provider; First throws if the cycle detector
                    // manager offers none.
                    point.CycleProvider = cycles.CreateCycleProvider(cycles.AvailableProviders.First());
                    var settings = (IMUSettingsElectrical)point.MeasurementMethod;
                    settings.MinAmbientTemp = 20;
                    settings.MaxAmbientTemp = 30;
                    // The assertions below expect GenerateFormulas to have built an uncertainty
                    // provider, because this optional formula is on the method.
                    point.MeasurementMethod.OptionalFormulas.Add(PWOptionalFormulas.PW_MEASUREMENT_UNCERTAINTY_ANALYSIS);
                    // SetpointManager is a shared singleton; this test switches it on and sets it
                    // back to false at its end.
                    SetpointManager.Instance.Enabled = true;

                    setup.GenerateFormulas(true, false, null);

                    // The real-time active power the GHS formula factory returns is the uncertainty's value provider,
                    // and the uncertainty is on the data slicer under the power's name.
                    string id = point.Identifier;
                    IPWMUDataProvider mu = point.MeasurementMethod.MUDataProvider;
                    // Assert.Same checks identity, not just an equal name: the uncertainty must
                    // read the very provider that GetActivePower(true) returns.
                    Assert.Same(point.MeasurementMethod.GetActivePower(true), mu.ValueProvider);
                    Assert.Equal(id + ".P", mu.ValueProvider.Name);
                    // Both names are built from the point identifier: an identifier X gives X.P
                    // for the power and X.MeasurementUncertainty.P_MU_rel for the uncertainty.
                    Assert.Equal(id + ".MeasurementUncertainty.P_MU_rel", ((IPWDataProvider)mu).Name);
                    Assert.Contains(mu, point.MeasurementMethod.RegisteredDataProviders);

                    // A setpoint of the power, current and voltage lines gives the uncertainty of providers of those names.
                    var setpoint = new Setpoint(1.0);
                    setpoint.AddValue(id + ".P", 100.0, "W");
                    setpoint.AddValue(id + ".I", 2.0, "A");
                    setpoint.AddValue(id + ".U", 50.0, "V");
                    var power = new SetpointValueDataProvider(id + ".P", "W");
                    // A provider built by hand on providers of the same names is the reference, so
                    // both read the same setpoint values and must give the same percentage.
                    IPWMUDataProvider expected = new ElectricalMUDataProviderRel(power, new[] { power }, new[] { new SetpointValueDataProvider(id + ".I", "A") },
                        new[] { new SetpointValueDataProvider(id + ".U", "V") }, new List<IPWDataProvider>(), null, settings, 0);
                    Assert.True(mu.GetMeasurementUncertainty(setpoint, out double value, out string error), error);
                    Assert.True(expected.GetMeasurementUncertainty(setpoint, out double expectedValue, out error), error);
                    Assert.InRange(value, 1e-6, 100.0);
                    Assert.Equal(expectedValue, value, 12);
                    SetpointManager.Instance.Enabled = false;
                }
            }
        }

        [Fact]
        public void TooFewPhasePowerProvidersGiveTheListSizeErrorNotAnException()
        {
            using (var engine = new GHSEngineFixture())
            {
                AddGN610WithTwoVoltageChannels(engine, "GHS-MU-LIST");

                using (var powerWizardSetup = new PowerWizardSetup(PWTemplateType.Basic_Mains))
                {
                    IPWSetup setup = powerWizardSetup;
                    IPWMeasurementPoint point = AddDC1PhasePoint(setup);
                    var settings = (IMUSettingsElectrical)point.MeasurementMethod;

                    // One recorder, current and voltage provider, but no phase power provider.
                    var power = new SetpointValueDataProvider("P", "W");
                    // An empty phase power array next to one current and one voltage provider: the
                    // call must return false with the list-size message, and the test fails if it
                    // throws instead.
                    IPWMUDataProvider mu = new ElectricalMUDataProviderRel(power, new IPWDataProvider[0], new[] { new SetpointValueDataProvider("I", "A") },
                        new[] { new SetpointValueDataProvider("U", "V") }, new List<IPWDataProvider>(), null, settings, 0);
                    var setpoint = new Setpoint(1.0);
                    setpoint.AddValue("P", 100.0, "W");

                    Assert.False(mu.GetMeasurementUncertainty(setpoint, out double value, out string error));
                    // EndsWith allows any text in front of the resource message.
                    Assert.EndsWith(Perception.PowerWizard.Data.Properties.Resources.IDS_MU_ERROR_LIST_SIZE, error);
                }
            }
        }

        /// <summary>Power samples of 90, 100 and 110 W, 0.1 s apart from 1 s on.</summary>
        private class SampledPower : SetpointValueDataProvider, IPWDataProvider
        {
            public SampledPower() : base("Gearbox.P", "W") { }

            void IPWDataProvider.GetData(double startTime, double endTime, out double[] values, out double[] times, out double[] triggerTimes)
            {
                // Ignores the requested start and end times and returns the same three samples on
                // every call; their mean is (90 + 100 + 110) / 3 = 100 W.
                values = new[] { 90.0, 100.0, 110.0 };
                times = new[] { 1.0, 1.1, 1.2 };
                triggerTimes = new[] { 1.0 };
            }
        }

        /// <summary>A measuring-side power whose absolute uncertainty is 1 W.</summary>
        private class OneWattUncertainty : MUDataProviderRel
        {
            public OneWattUncertainty(IPWDataProvider power) : base(power) { }

            /// <summary>
            /// Always succeeds with fixed figures: 1 W absolute of a 100 W value is the 0.01
            /// relative uncertainty, all of it systematic.
            /// </summary>
            internal override bool CalculateMeasurementUncertainty(Perception.SetpointData.Interfaces.ISetpoint setpoint, out double relative_Measurement_Uncertainty, out double value,
                out double absolute_Measurement_Uncertainty, out double relative_Statistical_Error, out double relative_Systematic_Error, out string errorMessage)
            {
                value = 100.0;
                relative_Measurement_Uncertainty = 0.01;
                absolute_Measurement_Uncertainty = 1.0;
                relative_Statistical_Error = 0.0;
                relative_Systematic_Error = 0.01;
                errorMessage = string.Empty;
                return true;
            }

            internal override PWSignalType SignalType => PWSignalType.Electric;
        }

        [Fact]
        public void TheAveragedGearboxUncertaintyIsRelativeToTheMeanPowerOfTheWindow()
        {
            // The averager settings live on the shared Preferences instance, so the previous ones
            // are restored in finally, even when an assertion fails.
            IPWAveragerSettings previous = Perception.PowerWizard.Data.Preferences.Instance.AveragerSettings;
            try
            {
                Perception.PowerWizard.Data.Preferences.Instance.AveragerSettings = new AveragerSettings(PWAveragingMode.TriggerInterval, 0.5, 3);
                var power = new SampledPower();
                // The gearbox provider reads the window of sampled power and takes its
                // measuring-side uncertainty from the 1 W class.
                IPWMUDataProvider mu = new AverageGearboxMUDataProviderRel(power, new OneWattUncertainty(power));

                Assert.True(mu.GetMeasurementUncertainty(new Setpoint(1.0), out double percent, out string error), error);

                // 1 W of a mean 100 W is 1 %.
                Assert.Equal(1.0, percent, 12);
                // The value is the window's mean power, 100 W, which is also the base of the 1 %
                // above.
                Assert.Equal(100.0, mu.Value, 12);
            }
            finally
            {
                Perception.PowerWizard.Data.Preferences.Instance.AveragerSettings = previous;
            }
        }

        [Fact]
        public void TheShaftPowerUncertaintyHasThePowerUncertaintySignalTypeOfTheElectricalOne()
        {
            var power = new SetpointValueDataProvider("Shaft.P", "W");
            // Every argument except the power is null; the test needs only that both constructors
            // accept this and expose a SignalType.
            IPWDataProvider shaft = new MechanicalMUDataProviderRel(power, null, null, null, null);
            IPWDataProvider electrical = new ElectricalMUDataProviderRel(power, null, null, null, null, null, null);

            Assert.Equal(electrical.SignalType, shaft.SignalType);
        }

        [Fact]
        public void AnUncertaintyWithNoStoredSamplesGivesNoDataUpToTheEnd()
        {
            IPWMUDataProvider mu = new OneWattUncertainty(new SampledPower());
            // The provider is started but nothing is calculated, so no samples are stored.
            mu.StartProviding();

            // With an end time of NaN and nothing stored, the values and times must come back as
            // empty arrays; Assert.Empty fails on null.
            mu.GetMeasurementUncertaintyData(0.0, double.NaN, out double[] values, out double[] relative, out double[] absolute,
                out double[] statistical, out double[] systematic, out double[] times, out double[] triggerTimes);

            Assert.Empty(values);
            Assert.Empty(times);
        }
    }
}
