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
using Perception.Tests.Part005;
using Xunit;

namespace Perception.Tests.Part002
{
    public class MeasurementUncertaintyTests
    {
        [Fact]
        public void TheElectricalPowerUncertaintyOfASetpointIsTheMultiPhaseCalculatorsResult()
        {
            using (var engine = new GHSEngineFixture())
            {
                CtrlRecorder recorder = engine.AddMainframe("GHS-MU").Recorders.Add("A");
                recorder.RecorderPartNumberEnum = CtrlRecorderPartNumberType.GN610_FAST;
                recorder.Options.Add(CtrlRecorderOption.Advanced_Option);
                for (int n = 1; n <= 2; n++)
                    recorder.Channels.Add("A0" + n).AmplifierType = PerceptionCommon.AmplifierType.AmplifierType_V;

                using (var powerWizardSetup = new PowerWizardSetup(PWTemplateType.Basic_Mains))
                {
                    IPWSetup setup = powerWizardSetup;
                    IPWBlock block = setup.Diagram.CreateBlock();
                    setup.Diagram.Blocks.Add(block);
                    block.Inputs.Add(new BlockConnector(block, "in"));
                    IPWMeasurementPoint point = block.Inputs[0].MeasurementPoint;
                    point.CreateMeasurementMethod(new DC1PhaseMMInfo(), setup.PowerWizardHardwareManager);
                    point.MeasurementMethod.CreateConfigSetup(point.MeasurementMethod.PossibleConfigSetups[0]);
                    var settings = (IMUSettingsElectrical)point.MeasurementMethod;
                    settings.MinAmbientTemp = 20;
                    settings.MaxAmbientTemp = 30;

                    // The providers DC1PhaseMM hands over for its power, current and voltage, and a setpoint of their values.
                    var power = new SetpointValueDataProvider("P", "W");
                    var current = new SetpointValueDataProvider("I", "A");
                    var voltage = new SetpointValueDataProvider("U", "V");
                    IPWMUDataProvider mu = new ElectricalMUDataProviderRel(power, new[] { power }, new[] { current }, new[] { voltage },
                        new List<IPWDataProvider>(), null, settings, 0);
                    var setpoint = new Setpoint(1.0);
                    setpoint.AddValue("P", 100.0, "W");
                    setpoint.AddValue("I", 2.0, "A");
                    setpoint.AddValue("U", 50.0, "V");

                    Assert.True(mu.GetMeasurementUncertainty(setpoint, out double value, out string error), error);

                    double currentRange = settings.CurrentSpan / 2.0, voltageRange = settings.VoltageSpan / 2.0, channelRange = settings.CurrentChannelAmplifierSpans[0] / 2.0;
                    Recorder gn610 = Recorders.Instance.GetRecorderByType(RecorderType.GN610);
                    IMeasurement_Uncertainty expected = new MU_ElectricalMultiPhasePower(new List<Phase>
                    {
                        new Phase(RecorderType.GN610, 2.0, currentRange, channelRange, gn610.GetAmplifierShuntForCurrentRange(channelRange),
                            settings.Sensors[PWSignalType.Current].FirstOrDefault() as BaseVoltageCurrentSensor, settings.CTCalibrationTimes[0],
                            settings.BurdenResistors?.FirstOrDefault() as BurdenResistor, 0.0, settings.CurrentFilterFrequency, 0.0, 50.0, voltageRange,
                            303.15, 293.15, 100.0, currentRange * voltageRange),
                    });
                    Assert.True(expected.Calculate(100.0, out error), error);
                    Assert.InRange(value, 1e-6, 100.0);
                    Assert.Equal(expected.Relative_Measurement_Uncertainty * 100, value, 12);
                }
            }
        }
    }
}
