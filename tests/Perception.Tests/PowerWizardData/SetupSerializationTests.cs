/*
 * Checks that a PowerWizardSetup saved with BinaryFormatter comes back whole. That covers its
 * block name, measurement method and cycle provider with its interval, with the provider
 * registered in the restored manager. It also checks that a restored method validates its
 * uncertainty settings once that analysis is switched on. Each test serializes a setup into a
 * memory stream and disposes it, then rewinds the stream and deserializes a new setup to inspect.
 */
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Data.MeasurementMethods;
using Perception.PowerWizard.Interfaces;
using Xunit;

namespace Perception.Tests.PowerWizardData
{
    public class SetupSerializationTests
    {
        [Fact]
        public void ARestoredMeasurementMethodValidatesItsUncertaintySettingsWhenTheAnalysisIsSwitchedOn()
        {
            // The stream outlives the first setup, so the copy is read after the original is
            // disposed.
            var stream = new MemoryStream();
            using (var powerWizardSetup = new PowerWizardSetup(PWTemplateType.NewGenSymCXT))
            {
                IPWSetup setup = powerWizardSetup;
                IPWBlock block = setup.Diagram.CreateBlock();
                setup.Diagram.Blocks.Add(block);
                block.Inputs.Add(new BlockConnector(block, "in"));
                block.Inputs[0].MeasurementPoint.CreateMeasurementMethod(new DC1PhaseMMInfo(), setup.PowerWizardHardwareManager);

                new BinaryFormatter().Serialize(stream, powerWizardSetup);
            }

            stream.Position = 0;
            // Deserialization runs with a context that allows all streaming states.
            var formatter = new BinaryFormatter { Context = new StreamingContext(StreamingContextStates.All, false) };
            using (var restored = (PowerWizardSetup)formatter.Deserialize(stream))
            {
                IPWMeasurementMethod method = ((IPWSetup)restored).Diagram.Blocks.Single().Inputs.Single().MeasurementPoint.MeasurementMethod;
                var settings = (Perception.MU.Interfaces.IMUSettings)method;
                // With uncertainty analysis off, the settings report no error.
                Assert.Equal(Perception.MU.Interfaces.MUErrors.None, settings.ValidMUSettings);

                // Adding this option switches on the uncertainty analysis for the restored method.
                method.OptionalFormulas.Add(PWOptionalFormulas.PW_MEASUREMENT_UNCERTAINTY_ANALYSIS);

                // Once the analysis is on, the unset uncertainty settings of a restored method are
                // reported as invalid, which shows validation runs after deserialization.
                Assert.NotEqual(Perception.MU.Interfaces.MUErrors.None, settings.ValidMUSettings);
            }
        }

        [Fact]
        public void ASavedSetupComesBackWithItsBlocksMeasurementMethodsAndCycleProviders()
        {
            var stream = new MemoryStream();
            using (var powerWizardSetup = new PowerWizardSetup(PWTemplateType.NewGenSymCXT))
            {
                IPWSetup setup = powerWizardSetup;
                IPWBlock block = setup.Diagram.CreateBlock();
                block.Name = "Inverter";
                setup.Diagram.Blocks.Add(block);
                block.Inputs.Add(new BlockConnector(block, "in"));
                IPWMeasurementPoint point = block.Inputs[0].MeasurementPoint;
                point.CreateMeasurementMethod(new DC1PhaseMMInfo(), setup.PowerWizardHardwareManager);
                IPWCycleProviderManager cycles = setup.CycleDetectorManager;
                var interval = (IPWCycleInterval)cycles.CreateCycleProvider(cycles.AvailableProviders.OfType<IPWCycleIntervalInfo>().Single());
                // A non-default interval makes the restored value a real check.
                interval.Interval = 0.2;
                point.CycleProvider = interval;

                new BinaryFormatter().Serialize(stream, powerWizardSetup);
            }

            stream.Position = 0;
            var formatter = new BinaryFormatter { Context = new StreamingContext(StreamingContextStates.All, false) };
            using (var restored = (PowerWizardSetup)formatter.Deserialize(stream))
            {
                IPWSetup setup = restored;
                IPWBlock block = setup.Diagram.Blocks.Single();
                Assert.Equal("Inverter", block.Name);
                IPWMeasurementPoint point = block.Inputs.Single().MeasurementPoint;
                Assert.IsType<DC1PhaseMM>(point.MeasurementMethod);
                Assert.Equal(0.2, ((IPWCycleInterval)point.CycleProvider).Interval);
                // The restored point's provider is registered with the restored manager, not left
                // as a detached copy.
                Assert.Contains(point.CycleProvider, setup.CycleDetectorManager.ExistingCycleProviders);
            }
        }
    }
}
