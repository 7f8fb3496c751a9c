/*
 * Tests PowerWizard diagram templates. TemplateHelper.CreateDiagram fills a setup with the
 * Mains_Star diagram. The tests then check that diagram's blocks, wire, measurement points and
 * efficiency block, check that connector property pages add links, and check that a classic eDrive
 * setup converts to the same template with the same block names. Every setup and page is created
 * in a using block, so it is disposed even when an assertion fails.
 */
using System;
using System.Linq;
using Perception.PowerWizard;
using Perception.PowerWizard.Classic;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Data.MeasurementMethods;
using Perception.PowerWizard.Interfaces;
using Xunit;

namespace Perception.Tests.PowerWizard
{
    public class TemplateDiagramTests
    {
        [Fact]
        public void TheMainsStarTemplateBuildsAnInverterDrivingAMachine()
        {
            using (var powerWizardSetup = new PowerWizardSetup(PWTemplateType.Mains_Star))
            {
                IPWSetup setup = powerWizardSetup;
                TemplateHelper.CreateDiagram(PWTemplateType.Mains_Star, setup);

                Assert.Equal(2, setup.Diagram.Blocks.Count);
                IPWBlock inverter = setup.Diagram.Blocks[0];
                IPWBlock machine = setup.Diagram.Blocks[1];
                // The two blocks differ only in the first coordinate, and the efficiency block
                // below differs from the inverter only in the second.
                Assert.Equal(Tuple.Create(0, 0), inverter.Location);
                Assert.Equal(Tuple.Create(1, 0), machine.Location);
                // Assert.Single also fails if the inverter output has more than one link.
                IPWBlockConnectorLink wire = Assert.Single(inverter.Outputs[0].Connections);
                Assert.Same(machine.Inputs[0], wire.Destination);

                IPWMeasurementPoint inverterOutput = inverter.Outputs[0].MeasurementPoint;
                IPWMeasurementPoint machineOutput = machine.Outputs[0].MeasurementPoint;
                Assert.IsType<AC3Phase_Phase2ArtificialStarMM>(inverterOutput.MeasurementMethod);
                Assert.NotNull(machineOutput.MeasurementMethod);
                // Only the inverter output detects cycles itself; the machine output takes them
                // through a link to that same inverter output point.
                Assert.IsAssignableFrom<IPWCycleDetector>(inverterOutput.CycleProvider);
                Assert.Same(inverterOutput, ((IPWCycleProviderLink)machineOutput.CycleProvider).Link);

                // The efficiency block compares the inverter output as its one input with the
                // machine output as its one output.
                IPWEfficiencyBlock efficiency = Assert.Single(setup.Diagram.EfficiencyBlocks);
                Assert.Same(inverterOutput, Assert.Single(efficiency.Inputs));
                Assert.Same(machineOutput, Assert.Single(efficiency.Outputs));
                Assert.Equal(Tuple.Create(0, 1), efficiency.Location);
            }
        }

        [Fact]
        public void AddingAConnectionOnAConnectorsPageGivesTheConnectorANewLinkAtItsSide()
        {
            using (var powerWizardSetup = new PowerWizardSetup(PWTemplateType.Mains_Star))
            using (var inputPage = new BlockInputConnectorProperties())
            using (var outputPage = new BlockOutputConnectorProperties())
            {
                IPWSetup setup = powerWizardSetup;
                TemplateHelper.CreateDiagram(PWTemplateType.Mains_Star, setup);
                IPWBlockConnector input = setup.Diagram.Blocks[1].Inputs[0];
                IPWBlockConnector output = setup.Diagram.Blocks[0].Outputs[0];
                // The link counts are taken before the pages add links, so each must grow by
                // exactly one.
                int inputLinks = input.Connections.Count, outputLinks = output.Connections.Count;

                inputPage.AddConnection(input);
                outputPage.AddConnection(output);

                Assert.Equal(inputLinks + 1, input.Connections.Count);
                // A link added on an input page ends at that input; one added on an output page
                // starts at that output.
                Assert.Same(input, input.Connections.Last().Destination);
                Assert.Equal(outputLinks + 1, output.Connections.Count);
                Assert.Same(output, output.Connections.Last().Source);
            }
        }

        [Fact]
        public void AClassicSetupBecomesTheDiagramOfTheTemplateWithItsLayout()
        {
            using (var converted = new PowerWizardSetup(PWTemplateType.Mains_Star))
            using (var template = new PowerWizardSetup(PWTemplateType.Mains_Star))
            {
                // A classic single-board eMachine setup is converted into an empty Mains_Star
                // setup.
                var converter = new ClassicToCreatorConverter(new eDriveSetup { Mode = eDriveMode.SingleBoard_eMachine }, converted);
                converter.Convert();
                TemplateHelper.CreateDiagram(PWTemplateType.Mains_Star, template);

                Assert.Equal(PWTemplateType.Mains_Star, converter.TemplateType);
                // Block names must match a freshly built template's names, in the same order.
                Assert.Equal(((IPWSetup)template).Diagram.Blocks.Select(b => b.Name), ((IPWSetup)converted).Diagram.Blocks.Select(b => b.Name));
                // Attaching channels after this conversion is expected to return false.
                Assert.False(converter.AttachChannels());
            }
        }
    }
}
