/*
 * Checks formula generation for a measurement point on a setup. A shared helper adds a block with
 * one input, puts a DC single-phase measurement method on that input's point using DemoHardware
 * channels, and attaches the timed cycle provider. The tests then run GenerateFormulas and check
 * the point's active-power formula. One test checks its content; the other checks that it goes
 * away once the point is disabled.
 */
using System.Linq;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Data.MeasurementMethods;
using Perception.PowerWizard.Interfaces;
using Xunit;

namespace Perception.Tests.PowerWizardData
{
    public class FormulaGenerationTests
    {
        /// <summary>A DC single-phase point on the demo hardware, with the cycle-interval provider.</summary>
        private static IPWMeasurementPoint AddDC1PhasePointOnTheCycleInterval(IPWSetup setup)
        {
            // DemoHardware is registered before the method is created, so the method has channels
            // to choose from.
            IPWHardwareManager hardware = setup.PowerWizardHardwareManager;
            hardware.RegisterChannelProvider(new DemoHardware());
            IPWCycleProviderManager cycles = setup.CycleDetectorManager;

            IPWBlock block = setup.Diagram.CreateBlock();
            setup.Diagram.Blocks.Add(block);
            block.Inputs.Add(new BlockConnector(block, "in"));
            IPWMeasurementPoint point = block.Inputs[0].MeasurementPoint;
            point.CreateMeasurementMethod(new DC1PhaseMMInfo(), hardware);
            // The first possible config setup is taken, whichever it is.
            point.MeasurementMethod.CreateConfigSetup(point.MeasurementMethod.PossibleConfigSetups[0]);
            // Single requires exactly one interval-type cycle provider description to be
            // available.
            point.CycleProvider = cycles.CreateCycleProvider(cycles.AvailableProviders.OfType<IPWCycleIntervalInfo>().Single());
            return point;
        }

        [Fact]
        public void ADisabledPointDropsItsPostProcessingFormulasEvenWithoutRealTimeFormulas()
        {
            using (var powerWizardSetup = new PowerWizardSetup(PWTemplateType.NewGenSymCXT))
            {
                IPWSetup setup = powerWizardSetup;
                IPWMeasurementPoint point = AddDC1PhasePointOnTheCycleInterval(setup);
                setup.GenerateFormulas(false, false, null);
                Assert.NotNull(point.MeasurementMethod.GetActivePower(false));

                // Disabling the point alone changes nothing until the formulas are generated
                // again.
                point.Enabled = false;
                setup.GenerateFormulas(false, false, null);

                // The post-processing active-power formula is gone after the second run, even
                // though no real-time formulas were ever made.
                Assert.Null(point.MeasurementMethod.GetActivePower(false));
            }
        }

        [Fact]
        public void TheSetupGeneratesThePowerFormulaOfAMeasurementPointOnItsCycleProvider()
        {
            using (var powerWizardSetup = new PowerWizardSetup(PWTemplateType.NewGenSymCXT))
            {
                IPWSetup setup = powerWizardSetup;
                IPWMeasurementPoint point = AddDC1PhasePointOnTheCycleInterval(setup);

                setup.GenerateFormulas(false, false, null);

                // If the point is invalid, the failure message lists why.
                Assert.True(point.Valid, string.Join("; ", point.InvalidReasons));
                IPWFormulaInput activePower = point.MeasurementMethod.GetActivePower(false);
                Assert.NotNull(activePower);
                Assert.Contains("CycleInterval", activePower.PostProcessingExpression);
                // The operation name is prefixed with the point identifier, which keeps names
                // unique per point.
                Assert.StartsWith(point.Identifier + ".", ((IPWFormulaOperation)activePower).Name);
            }
        }
    }
}
