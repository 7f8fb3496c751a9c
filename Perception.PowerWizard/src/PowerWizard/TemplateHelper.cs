/*
 * Builds a Power Wizard block diagram from a chosen template and later maps recorder channels onto
 * the measurement methods in it. CreateDiagram calls five stage builders that share a ref column
 * counter. Each builder creates blocks with connectors, an image and measurement methods picked
 * through SetBlockMeasurement. The resulting points are then split into two cycle groups, the
 * blocks are added to Diagram.Blocks and efficiency blocks fill the row below. AssignChannels runs
 * separately and reads blocks back by fixed index, so it depends on the block order CreateDiagram
 * produced for the same template. For each method, AssignPreferredChannelSetup tries candidate
 * setups in a fixed order before forcing channels found by GetChannel<T>.
 */
namespace Perception.PowerWizard
{
    #region using directives

    using Perception.Interfaces;
    using Perception.PowerWizard.Classic;
    using Perception.PowerWizard.Data;
    using Perception.PowerWizard.Data.MeasurementMethods;
    using Perception.PowerWizard.Interfaces;
    using Perception.Sheets.eDrive;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Drawing;
    using System.Linq;

    #endregion

    /// <summary>
    /// Helper class to create diagram blocks based on the chosen template.
    /// </summary>
    internal class TemplateHelper
    {
        #region Internal methods

        /// <summary>
        /// Create the diagram blocks, measurement methods and cycle detectors based on the selected <see cref="PWTemplateType"/>.
        /// </summary>
        /// <param name="templateType">Selected template.</param>
        /// <param name="powerWizardSetup">Power Wizard setup.</param>
        internal static void CreateDiagram(PWTemplateType templateType, IPWSetup powerWizardSetup)
        {
            // A single column counter is passed through the five builders in order. Each builder
            // places its blocks at the current column and advances it, so the diagram reads left
            // to right in this sequence.
            int column = 0;

            // Worked trace for Mains_Load: PowerOutputSetup puts the power source in column 0 and
            // returns column 1, and the inverter takes column 1. MechanicalSetup puts Motor in 2
            // and Generator in 3 and returns 4. The brake inverter takes 4 and the sink takes 5,
            // so column ends at 6. After concatenation below these are blocks 0 to 5, which is the
            // numbering AssignChannels uses for that template.
            List<IPWBlock> powerOutput = PowerOutputSetup(templateType, powerWizardSetup, ref column);
            // A builder with no case for the template returns an empty list without touching
            // column, so the next stage starts in the same column. Mains_Star has no power output,
            // which is why its inverter lands in column 0 and becomes block 0 in AssignChannels.
            List<IPWBlock> inverterOutput = InverterOutputSetup(templateType, powerWizardSetup, ref column);
            // The mechanical stage is the only one that can advance column by two, for the Motor
            // and Generator pair. Everything built after it in those two templates therefore sits
            // two columns further right.
            List<IPWBlock> mechanicalSetup = MechanicalSetup(templateType, powerWizardSetup, ref column);
            // Only Mains_Load and Mains_Load_Delta have a case in InverterInputSetup and
            // PowerInputSetup. For every other template these two calls fall to their default,
            // return empty lists and leave column where the mechanical stage put it.
            List<IPWBlock> inverterInput = InverterInputSetup(templateType, powerWizardSetup, ref column);
            // After this call column is no longer needed for blocks. It is reset to 0 further down
            // and reused to place the efficiency blocks side by side.
            List<IPWBlock> powerInput = PowerInputSetup(templateType, powerWizardSetup, ref column);

            // The order of concatenation fixes the block indices that AssignChannels relies on.
            // Changing it shifts every hard-coded block number there.
            List<IPWBlock> diagramBlocks = new List<IPWBlock>();
            // The explicit Add of these blocks into Diagram.Blocks happens only further down,
            // after both cycle groups have been set. Until then this list is the only ordered
            // collection of the new blocks.
            diagramBlocks.AddRange(powerOutput);
            diagramBlocks.AddRange(inverterOutput);
            diagramBlocks.AddRange(mechanicalSetup);
            diagramBlocks.AddRange(inverterInput);
            diagramBlocks.AddRange(powerInput);

            // Blocks are grouped by their column so that adjacent columns can be wired together.
            ClassicToCreatorConverter.GetBlocksPerColumn(diagramBlocks, out Dictionary<int, List<IPWBlock>> blocksPerColumn);
            // blocksPerColumn is kept after wiring because the efficiency layout at the end reads
            // its list lengths to find the tallest column and so the row for the efficiency
            // blocks.
            ClassicToCreatorConverter.ConnectBlocksBetweenColumns(blocksPerColumn);

            // Points are collected per stage rather than for the whole diagram. The cycle groups
            // and efficiency pairs below combine stages in orders that depend on the template, so
            // each stage's points must stay separate.
            List<IPWMeasurementPoint> powerOutputMP = ClassicToCreatorConverter.GetMeasurementPointsFromBlocks(powerOutput);
            List<IPWMeasurementPoint> inverterOutputMP = ClassicToCreatorConverter.GetMeasurementPointsFromBlocks(inverterOutput);
            List<IPWMeasurementPoint> mechanicalSetupMP = ClassicToCreatorConverter.GetMeasurementPointsFromBlocks(mechanicalSetup);
            List<IPWMeasurementPoint> inverterInputMP = ClassicToCreatorConverter.GetMeasurementPointsFromBlocks(inverterInput);
            List<IPWMeasurementPoint> powerInputMP = ClassicToCreatorConverter.GetMeasurementPointsFromBlocks(powerInput);

            // The first cycle group collects the driving side of the diagram.
            // SetBlockCycleDetection treats position 0 as the master, or position 1 for three
            // templates, so the order in which stages are appended here decides which point owns
            // the detector and which points only link to it.
            List<IPWMeasurementPoint> firstCycles = new List<IPWMeasurementPoint>();

            // The first entry of this list becomes the cycle master. These three templates put the
            // power output first, and all others put the inverter output first.
            switch (templateType)
            {
                case PWTemplateType.Mains_AC1Phase_AC3Phase:
                case PWTemplateType.Load_Delta:
                case PWTemplateType.eSource_eDetector_eGenerator:
                    {
                        // Example for Load_Delta: the Mains power output points are appended
                        // before the transformer output points. A power output point therefore
                        // takes position 0 and becomes the master, and CreateCycleDetect gives it
                        // a voltage detector because Load_Delta is in its voltage list.
                        firstCycles.AddRange(powerOutputMP);
                        firstCycles.AddRange(inverterOutputMP);
                        break;
                    }

                default:
                    {
                        // Inverter output points lead here, so for the inverter templates a
                        // three-phase inverter output becomes the master and gets a current
                        // detector. Load_DC also lands in this branch, but SetBlockCycleDetection
                        // skips position 0 for it and makes position 1 the master.
                        firstCycles.AddRange(inverterOutputMP);
                        firstCycles.AddRange(powerOutputMP);
                        break;
                    }
            }

            // For eAxle templates every mechanical point joins the first cycle group. Otherwise
            // only the first mechanical point does, and the second one, if present, goes to the
            // second group.
            if (IseAxle(templateType))
            {
                // For dual_eAxle_Common_DC_Mains this adds whatever points the converter found on
                // both eAxle blocks, which carry methods on both their input and output
                // connectors. All of them then link to the single master of the first group.
                firstCycles.AddRange(mechanicalSetupMP);
            }
            else
            {
                // The null and count checks let templates with no mechanical block, such as Grid
                // and e_MachineWith_2_eAxles, pass without indexing an empty list.
                if (mechanicalSetupMP != null && mechanicalSetupMP.Count > 0)
                {
                    // Position 0 is the first mechanical point in block order. MechanicalSetup
                    // adds Motor before Generator for the motor/generator templates, and it
                    // measures Motor on its output and Generator on its input.
                    firstCycles.Add(mechanicalSetupMP[0]);
                }
            }

            // Cycle detection is assigned before the blocks are added to the diagram. Measurement
            // points therefore need their methods already set by the builders.
            SetBlockCycleDetection(firstCycles, powerWizardSetup, templateType);

            // The second group holds the receiving side: brake inverter input, power sink, and the
            // second mechanical point of a motor/generator pair.
            List<IPWMeasurementPoint> secondCycles = new List<IPWMeasurementPoint>();
            // The brake inverter's input points are appended first. In Mains_Load and
            // Mains_Load_Delta the brake inverter is therefore the master of the second group, and
            // because its method is not DC it receives a current detector.
            secondCycles.AddRange(inverterInputMP);
            // The Mains_Load_Delta sink uses the DC method, but it does not sit at position 0
            // here. It therefore links to the brake inverter instead of receiving the timed
            // provider that a DC master would get.
            secondCycles.AddRange(powerInputMP);

            // This repeats the IseAxle test used for the first group. A mechanical point therefore
            // ends up in exactly one of the two groups. Changing only one of the two tests would
            // put the second mechanical point in both groups or in neither.
            if (!IseAxle(templateType))
            {
                if (mechanicalSetupMP != null && mechanicalSetupMP.Count > 1)
                {
                    // Position 1 is the Generator point in the motor/generator templates. With a
                    // single mechanical point, as in Mains_Star, the count check skips this
                    // branch.
                    secondCycles.Add(mechanicalSetupMP[1]);
                }
            }

            // When no point reaches this list, SetBlockCycleDetection returns at its first check
            // and nothing in the second group is changed.
            SetBlockCycleDetection(secondCycles, powerWizardSetup, templateType);

            foreach (IPWBlock block in diagramBlocks)
            {
                // Blocks are added in concatenation order, and that order fixes the Diagram.Blocks
                // indices that AssignChannels reads later. Adding them in a different order would
                // move every hard-coded block number there.
                powerWizardSetup.Diagram.Blocks.Add(block);
            }

            // Unlisted templates map to DriveLine_2Recorders.
            eDriveMode eDriveMode = ConvertTemplateToMode(templateType);

            // Efficiency blocks are built for every pair of stages. The converter receives null
            // classic setups, so only the measurement points and the mode drive the result.
            List<IPWEfficiencyBlock> pwToInv = ClassicToCreatorConverter.GetEfficiencyBlocks(powerWizardSetup, powerOutputMP, (eDriveSetup_Power)null, inverterOutputMP, (eDriveSetup_Inverter)null, eDriveMode, templateType);
            List<IPWEfficiencyBlock> invToMech = ClassicToCreatorConverter.GetEfficiencyBlocks(powerWizardSetup, inverterOutputMP, (eDriveSetup_Inverter)null, mechanicalSetupMP, (eDriveSetup_Mechanical)null, eDriveMode, templateType);
            List<IPWEfficiencyBlock> pwToMech = ClassicToCreatorConverter.GetEfficiencyBlocks(powerWizardSetup, powerOutputMP, (eDriveSetup_Power)null, mechanicalSetupMP, (eDriveSetup_Mechanical)null, eDriveMode, templateType);
            // mechToMech is the only call with a single point list. It hands the whole mechanical
            // stage to the converter alone, so any pairing inside that stage, such as Motor with
            // Generator, is left to that overload.
            List<IPWEfficiencyBlock> mechToMech = ClassicToCreatorConverter.GetEfficiencyBlocks(powerWizardSetup, mechanicalSetupMP, (eDriveSetup_Mechanical)null, eDriveMode, templateType);
            List<IPWEfficiencyBlock> mechToInv = ClassicToCreatorConverter.GetEfficiencyBlocks(powerWizardSetup, mechanicalSetupMP, (eDriveSetup_Mechanical)null, inverterInputMP, (eDriveSetup_Inverter)null, eDriveMode);
            List<IPWEfficiencyBlock> invToPW = ClassicToCreatorConverter.GetEfficiencyBlocks(powerWizardSetup, inverterInputMP, (eDriveSetup_Inverter)null, powerInputMP, (eDriveSetup_Power)null, eDriveMode);
            // The last three calls pass the mode but not templateType. They cover the receiving
            // side, which only Mains_Load and Mains_Load_Delta populate.
            List<IPWEfficiencyBlock> mechToPW = ClassicToCreatorConverter.GetEfficiencyBlocks(powerWizardSetup, mechanicalSetupMP, (eDriveSetup_Mechanical)null, powerInputMP, (eDriveSetup_Power)null, eDriveMode);

            List<IPWEfficiencyBlock> efficiencyBlocks = new List<IPWEfficiencyBlock>();
            // The order of these AddRange calls is the left-to-right order of the efficiency
            // blocks, because the loop below gives each block the next column.
            efficiencyBlocks.AddRange(pwToInv);
            efficiencyBlocks.AddRange(invToMech);
            efficiencyBlocks.AddRange(pwToMech);
            efficiencyBlocks.AddRange(mechToMech);
            efficiencyBlocks.AddRange(mechToInv);
            efficiencyBlocks.AddRange(invToPW);
            efficiencyBlocks.AddRange(mechToPW);

            // The column counter is reused for efficiency blocks, which sit side by side from
            // column 0.
            column = 0;

            // Efficiency blocks go on the row just below the tallest column. With a dual layout of
            // two rows they land on row 2.
            int maxRows = 0;
            // Example: Dual_Inverter_Parallel_Star stacks Powersource1 and Powersource2 in column
            // 0, so that column's list has two blocks and maxRows becomes 2. A layout with one
            // block per column gives maxRows 1, and the efficiency blocks then sit on row 1.
            foreach (List<IPWBlock> blockLine in blocksPerColumn.Values)
            {
                maxRows = Math.Max(maxRows, blockLine.Count);
            }

            foreach (IPWEfficiencyBlock eBlock in efficiencyBlocks)
            {
                // column++ is a post-increment, so the first efficiency block takes column 0 and
                // the second column 1. With three efficiency blocks and maxRows 1 they sit at
                // (0,1), (1,1) and (2,1).
                eBlock.Location = new Tuple<int, int>(column++, maxRows);
                // Efficiency blocks go into their own collection, separate from Diagram.Blocks, so
                // they do not disturb the block indices AssignChannels depends on.
                powerWizardSetup.Diagram.EfficiencyBlocks.Add(eBlock);
            }
        }

        /// <summary>
        /// States whether the selected template describes an electric axle.
        /// </summary>
        /// <param name="templateType">Selected template.</param>
        internal static bool IseAxle(PWTemplateType templateType)
        {
            // These templates are treated as eAxle layouts for cycle grouping.
            // eSource_eDetector_eMotor, eSource_eDetector_eGenerator and e_MachineWith_2_eAxles
            // are not among them.
            switch (templateType)
            {
                // eAxle
                case PWTemplateType.eAxle:
                case PWTemplateType.dual_eAxle_Common_DC_Mains:
                case PWTemplateType.dual_eDetector_Common_DC_Mains:
                case PWTemplateType.eSource_eDetector:
                case PWTemplateType.eSource_eDetector_AC_Mains:
                case PWTemplateType.eSource_eDetector_DualInverter:
                    // CreateDiagram calls this twice, once to decide whether all mechanical points
                    // join the first group and once to decide whether the second mechanical point
                    // joins the second. Both calls receive the same template, so the two decisions
                    // agree.
                    return true;
                default:
                    // The motor/generator templates fall here. That is what keeps Generator's
                    // point out of the first group and sends it to the second.
                    return false;
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Create the power output associated to the selected template.
        /// </summary>
        /// <param name="templateType">Selected template.</param>
        /// <param name="powerWizardSetup">Power Wizard setup.</param>
        /// <param name="column">Column counter.</param>
        private static List<IPWBlock> PowerOutputSetup(PWTemplateType templateType, IPWSetup powerWizardSetup, ref int column)
        {
            // setup creator and block positions..
            if (powerWizardSetup == null)
            {
                // A null setup yields an empty list and leaves the column unchanged.
                return new List<IPWBlock>();
            }

            // The list is returned in Add order. In the dual layouts Powersource1 is added before
            // Powersource2, which makes them blocks 0 and 1 in AssignChannels.
            List<IPWBlock> pwBlocks = new List<IPWBlock>();
            // Templates with no case here, such as Mains_Star, eSource_eDetector_AC_Mains and
            // eSource_eDetector_DualInverter, get an empty list and an unchanged column. Their
            // first entry in Diagram.Blocks then comes from the inverter stage.
            switch (templateType)
            {
                case PWTemplateType.Grid:
                case PWTemplateType.Mains_AC1Phase:
                case PWTemplateType.Mains_Load_Delta:
                case PWTemplateType.eAxle:
                case PWTemplateType.dual_eAxle_Common_DC_Mains:
                case PWTemplateType.eSource_eDetector:
                case PWTemplateType.Load_DC:
                    {
                        // Listed DC sources get one output connector measured with the DC
                        // single-phase method.
                        IPWBlock pwBlock = powerWizardSetup.Diagram.CreateBlock();
                        // GetPowerOutputName returns "DC" for Load_DC and "Powersource" for the
                        // other templates of this case.
                        pwBlock.Name = GetPowerOutputName(templateType);
                        // Single blocks sit on row 0. Only the dual layouts also use row 1, which
                        // raises maxRows for the efficiency row.
                        pwBlock.Location = new Tuple<int, int>(column, 0);
                        // SetBlockMeasurement indexes Outputs by connector index, so the connector
                        // must be added before the measurement call.
                        pwBlock.Outputs.Add(new BlockConnector(pwBlock, "out"));

                        ClassicToCreatorConverter.SetImageToBlock(pwBlock, GetPowerOutputImage(templateType));

                        // The DC single-phase method goes on output connector 0. When the factory
                        // offers no info of that type, the converter receives a null info for this
                        // point.
                        SetBlockMeasurement<DC1PhaseMMInfo>(pwBlock, powerWizardSetup, ClassicToCreatorConverter.MeasurementLocation.Output, 0);

                        pwBlocks.Add(pwBlock);

                        // Each branch that creates blocks advances column by one, including the
                        // branches that stack two blocks.
                        column++;
                        break;
                    }
                case PWTemplateType.Mains_Delta_Arron:
                case PWTemplateType.Mains_Load:
                case PWTemplateType.Single_Inverter_Parallel_Star:
                case PWTemplateType.Load_Star:
                case PWTemplateType.Load_Delta:
                case PWTemplateType.Mains_Load_AC1Phase_AC3Phase:
                    {
                        IPWBlock pwBlock = powerWizardSetup.Diagram.CreateBlock();
                        // The name here is "Mains" for Load_Star, Load_Delta and
                        // Mains_Load_AC1Phase_AC3Phase and "Powersource" for the other templates
                        // of this case.
                        pwBlock.Name = GetPowerOutputName(templateType);
                        pwBlock.Location = new Tuple<int, int>(column, 0);
                        pwBlock.Outputs.Add(new BlockConnector(pwBlock, "out"));

                        ClassicToCreatorConverter.SetImageToBlock(pwBlock, GetPowerOutputImage(templateType));

                        // This uses the three-phase phase-to-neutral method. AssignChannels gives
                        // each of these power outputs three current/voltage tuples, one per phase.
                        SetBlockMeasurement<AC3Phase_Phase2NeutralMMInfo>(pwBlock, powerWizardSetup, ClassicToCreatorConverter.MeasurementLocation.Output, 0);

                        pwBlocks.Add(pwBlock);

                        column++;
                        break;
                    }
                case PWTemplateType.Mains_Delta:
                    {
                        IPWBlock pwBlock = powerWizardSetup.Diagram.CreateBlock();
                        pwBlock.Name = GetPowerOutputName(templateType);
                        pwBlock.Location = new Tuple<int, int>(column, 0);
                        pwBlock.Outputs.Add(new BlockConnector(pwBlock, "out"));

                        ClassicToCreatorConverter.SetImageToBlock(pwBlock, GetPowerOutputImage(templateType));

                        // Mains_Delta measures its source single-phase, while Mains_Delta_Arron in
                        // the case above uses three phases. AssignChannels matches this with one
                        // tuple for Mains_Delta and three for Mains_Delta_Arron, both on recorder
                        // 1.
                        SetBlockMeasurement<AC1PhaseMMInfo>(pwBlock, powerWizardSetup, ClassicToCreatorConverter.MeasurementLocation.Output, 0);

                        pwBlocks.Add(pwBlock);

                        column++;
                        break;
                    }
                // Both stacked sources share one column, so the wiring step finds two blocks in
                // that column and the inverter in the next column receives both.
                case PWTemplateType.Dual_Inverter_Parallel_Star:
                    {
                        IPWBlock pwBlock = powerWizardSetup.Diagram.CreateBlock();
                        // Dual layouts stack two blocks in the same column, on rows 0 and 1, and
                        // advance the column only once.
                        pwBlock.Name = "Powersource1";
                        pwBlock.Location = new Tuple<int, int>(column, 0);
                        pwBlock.Outputs.Add(new BlockConnector(pwBlock, "out"));

                        ClassicToCreatorConverter.SetImageToBlock(pwBlock, GetPowerOutputImage(templateType));

                        // Each stacked source gets the same three-phase method on its own output
                        // connector 0. AssignChannels gives them recorders 2 and 3.
                        SetBlockMeasurement<AC3Phase_Phase2NeutralMMInfo>(pwBlock, powerWizardSetup, ClassicToCreatorConverter.MeasurementLocation.Output, 0);

                        IPWBlock pwBlock2 = powerWizardSetup.Diagram.CreateBlock();
                        pwBlock2.Name = "Powersource2";
                        pwBlock2.Location = new Tuple<int, int>(column, 1);
                        pwBlock2.Outputs.Add(new BlockConnector(pwBlock2, "out"));

                        ClassicToCreatorConverter.SetImageToBlock(pwBlock2, GetPowerOutputImage(templateType));

                        SetBlockMeasurement<AC3Phase_Phase2NeutralMMInfo>(pwBlock2, powerWizardSetup, ClassicToCreatorConverter.MeasurementLocation.Output, 0);

                        pwBlocks.Add(pwBlock);
                        pwBlocks.Add(pwBlock2);

                        // The column advances once for two blocks. The inverter that follows
                        // therefore takes column 1, while in Diagram.Blocks it becomes index 2.
                        column++;
                        break;
                    }
                case PWTemplateType.Dual_Inverter_Series_Star:
                    {
                        IPWBlock pwBlock = powerWizardSetup.Diagram.CreateBlock();
                        pwBlock.Name = "Powersource1";
                        pwBlock.Location = new Tuple<int, int>(column, 0);
                        pwBlock.Outputs.Add(new BlockConnector(pwBlock, "out"));

                        ClassicToCreatorConverter.SetImageToBlock(pwBlock, GetPowerOutputImage(templateType));

                        // The series layout measures both sources with the DC method.
                        // AssignChannels then uses one tuple per source, on recorder 2 at channels
                        // 0 and 1.
                        SetBlockMeasurement<DC1PhaseMMInfo>(pwBlock, powerWizardSetup, ClassicToCreatorConverter.MeasurementLocation.Output, 0);

                        IPWBlock pwBlock2 = powerWizardSetup.Diagram.CreateBlock();
                        pwBlock2.Name = "Powersource2";
                        pwBlock2.Location = new Tuple<int, int>(column, 1);
                        pwBlock2.Outputs.Add(new BlockConnector(pwBlock2, "out"));

                        ClassicToCreatorConverter.SetImageToBlock(pwBlock2, GetPowerOutputImage(templateType));

                        SetBlockMeasurement<DC1PhaseMMInfo>(pwBlock2, powerWizardSetup, ClassicToCreatorConverter.MeasurementLocation.Output, 0);

                        pwBlocks.Add(pwBlock);
                        pwBlocks.Add(pwBlock2);

                        column++;
                        break;
                    }
                // This branch differs from the others: it gives no name, no image and no
                // measurement method, and it adds an input connector as well as an output
                // connector.
                case PWTemplateType.e_MachineWith_2_eAxles:
                    {
                        // no power out
                        IPWBlock pwBlock = powerWizardSetup.Diagram.CreateBlock();
                        // The output connector of this block receives no method here. When
                        // AssignChannels addresses block 0 for this template, it reaches a point
                        // that CreateDiagram never configured.
                        pwBlock.Location = new Tuple<int, int>(column, 0);
                        pwBlock.Inputs.Add(new BlockConnector(pwBlock, "in"));
                        pwBlock.Outputs.Add(new BlockConnector(pwBlock, "out"));

                        pwBlocks.Add(pwBlock);

                        column++;
                        break;
                    }
                // Both sources are stacked in one column and measured with the DC method, like the
                // series dual-inverter case. The eAxle pair later takes blocks 2 and 3.
                case PWTemplateType.dual_eDetector_Common_DC_Mains:
                    {
                        IPWBlock pwBlock = powerWizardSetup.Diagram.CreateBlock();
                        pwBlock.Name = "Powersource1";
                        pwBlock.Location = new Tuple<int, int>(column, 0);
                        pwBlock.Outputs.Add(new BlockConnector(pwBlock, "out"));

                        ClassicToCreatorConverter.SetImageToBlock(pwBlock, GetPowerOutputImage(templateType));

                        // AssignChannels puts these two DC sources on recorder 0, at channel 0 for
                        // the first and channel 1 for the second.
                        SetBlockMeasurement<DC1PhaseMMInfo>(pwBlock, powerWizardSetup, ClassicToCreatorConverter.MeasurementLocation.Output, 0);

                        IPWBlock pwBlock2 = powerWizardSetup.Diagram.CreateBlock();
                        pwBlock2.Name = "Powersource2";
                        pwBlock2.Location = new Tuple<int, int>(column, 1);
                        pwBlock2.Outputs.Add(new BlockConnector(pwBlock2, "out"));

                        ClassicToCreatorConverter.SetImageToBlock(pwBlock2, GetPowerOutputImage(templateType));

                        SetBlockMeasurement<DC1PhaseMMInfo>(pwBlock2, powerWizardSetup, ClassicToCreatorConverter.MeasurementLocation.Output, 0);

                        pwBlocks.Add(pwBlock);
                        pwBlocks.Add(pwBlock2);

                        column++;
                        break;
                    }
                // These templates' source block is a machine with a mechanical input and an
                // electrical output. It is the only block in PowerOutputSetup that carries two
                // measured connectors.
                case PWTemplateType.eSource_eDetector_eMotor:
                case PWTemplateType.eSource_eDetector_eGenerator:
                    {
                        IPWBlock pwBlock = powerWizardSetup.Diagram.CreateBlock();
                        pwBlock.Name = GetPowerOutputName(templateType);
                        pwBlock.Location = new Tuple<int, int>(column, 0);
                        // config in/out
                        pwBlock.Inputs.Add(new BlockConnector(pwBlock, "in"));
                        pwBlock.Outputs.Add(new BlockConnector(pwBlock, "out"));

                        ClassicToCreatorConverter.SetImageToBlock(pwBlock, GetPowerOutputImage(templateType));

                        // The input connector gets the all-digital mechanical method and the
                        // output connector the three-phase method. AssignChannels later sets
                        // torque/speed on Inputs[0] and current/voltage on Outputs[0] of this same
                        // block 0.
                        SetBlockMeasurement<MechanicalMM_AllDigitalInfo>(pwBlock, powerWizardSetup, ClassicToCreatorConverter.MeasurementLocation.Input, 0);
                        // config out
                        SetBlockMeasurement<AC3Phase_Phase2NeutralMMInfo>(pwBlock, powerWizardSetup, ClassicToCreatorConverter.MeasurementLocation.Output, 0);

                        pwBlocks.Add(pwBlock);

                        column++;
                        break;
                    }
                // These two templates measure their source single-phase with AC and name it
                // "Mains".
                case PWTemplateType.Load_AC1Phase:
                case PWTemplateType.Mains_AC1Phase_AC3Phase:
                    {
                        IPWBlock pwBlock = powerWizardSetup.Diagram.CreateBlock();
                        pwBlock.Name = GetPowerOutputName(templateType);
                        pwBlock.Location = new Tuple<int, int>(column, 0);
                        pwBlock.Outputs.Add(new BlockConnector(pwBlock, "out"));

                        ClassicToCreatorConverter.SetImageToBlock(pwBlock, GetPowerOutputImage(templateType));

                        // AssignChannels gives each of these templates one tuple, recorder 0
                        // channel 0, for this output.
                        SetBlockMeasurement<AC1PhaseMMInfo>(pwBlock, powerWizardSetup, ClassicToCreatorConverter.MeasurementLocation.Output, 0);

                        pwBlocks.Add(pwBlock);

                        column++;
                        break;
                    }
            }

            // The returned list can be empty, as for templates without a case. CreateDiagram
            // handles that by concatenating nothing.
            return pwBlocks;
        }

        /// <summary>
        /// Create the inverter output associated to the selected template.
        /// </summary>
        /// <param name="templateType">Selected template.</param>
        /// <param name="powerWizardSetup">Power Wizard setup.</param>
        /// <param name="column">Column counter.</param>
        private static List<IPWBlock> InverterOutputSetup(PWTemplateType templateType, IPWSetup powerWizardSetup, ref int column)
        {
            // This is the same null guard as in the other builders: an empty list, and column left
            // untouched.
            if (powerWizardSetup == null)
            {
                return new List<IPWBlock>();
            }

            // setup creator and block positions..
            List<IPWBlock> inverterBlocks = new List<IPWBlock>();
            // Templates without a case here get no middle-stage block, just like Grid below. These
            // include eAxle, dual_eAxle_Common_DC_Mains, dual_eDetector_Common_DC_Mains,
            // e_MachineWith_2_eAxles, Load_AC1Phase, Load_Star and eSource_eDetector_eMotor. The
            // mechanical stage then starts one column earlier.
            switch (templateType)
            {
                case PWTemplateType.Mains_Star:
                case PWTemplateType.Mains_AC1Phase:
                case PWTemplateType.Mains_Delta_Arron:
                case PWTemplateType.Mains_Delta:
                case PWTemplateType.Mains_Load:
                case PWTemplateType.Mains_Load_Delta:
                case PWTemplateType.eSource_eDetector:
                case PWTemplateType.Mains_AC1Phase_AC3Phase:
                case PWTemplateType.Load_Delta:
                case PWTemplateType.eSource_eDetector_eGenerator:
                    {
                        IPWBlock inverterBlock = powerWizardSetup.Diagram.CreateBlock();
                        // GetInverterOutputName gives this block "Inverter", "Drive Inverter",
                        // "Grid" or "Transformer", depending on the template.
                        inverterBlock.Name = GetInverterOutputName(templateType);
                        inverterBlock.Location = new Tuple<int, int>(column, 0);
                        // input/output
                        inverterBlock.Inputs.Add(new BlockConnector(inverterBlock, "in"));
                        inverterBlock.Outputs.Add(new BlockConnector(inverterBlock, "out"));

                        ClassicToCreatorConverter.SetImageToBlock(inverterBlock, GetInverterOutputImage(templateType));

                        // The three-phase artificial-star method goes on output 0. AssignChannels
                        // pairs it with three current/voltage tuples, on recorder 0 for the
                        // inverter templates and on recorder 1 for the transformer templates.
                        SetBlockMeasurement<AC3Phase_Phase2ArtificialStarMMInfo>(inverterBlock, powerWizardSetup, ClassicToCreatorConverter.MeasurementLocation.Output, 0);

                        inverterBlocks.Add(inverterBlock);

                        column++;
                        break;
                    }
                // These three templates use one inverter block with two input/output pairs, rather
                // than two stacked blocks as in eSource_eDetector_DualInverter.
                case PWTemplateType.Dual_Inverter_Parallel_Star:
                case PWTemplateType.Dual_Inverter_Series_Star:
                case PWTemplateType.Single_Inverter_Parallel_Star:
                    {
                        IPWBlock inverterBlock = powerWizardSetup.Diagram.CreateBlock();
                        inverterBlock.Name = GetInverterOutputName(templateType);
                        inverterBlock.Location = new Tuple<int, int>(column, 0);
                        // input/output
                        inverterBlock.Inputs.Add(new BlockConnector(inverterBlock, "in1"));
                        inverterBlock.Outputs.Add(new BlockConnector(inverterBlock, "out1"));

                        inverterBlock.Inputs.Add(new BlockConnector(inverterBlock, "in2"));
                        inverterBlock.Outputs.Add(new BlockConnector(inverterBlock, "out2"));

                        ClassicToCreatorConverter.SetImageToBlock(inverterBlock, GetInverterOutputImage(templateType));

                        SetBlockMeasurement<AC3Phase_Phase2ArtificialStarMMInfo>(inverterBlock, powerWizardSetup, ClassicToCreatorConverter.MeasurementLocation.Output, 0);
                        // Connector index 1 gives the second output its own method. AssignChannels
                        // assigns it recorder 1, while connector 0 takes recorder 0.
                        SetBlockMeasurement<AC3Phase_Phase2ArtificialStarMMInfo>(inverterBlock, powerWizardSetup, ClassicToCreatorConverter.MeasurementLocation.Output, 1);

                        inverterBlocks.Add(inverterBlock);

                        column++;
                        break;
                    }
                // This builds the same single inverter as the first case. Here PowerOutputSetup
                // adds nothing, so this inverter becomes block 0 and AssignChannels reads it at
                // that index.
                case PWTemplateType.eSource_eDetector_AC_Mains:
                    {
                        IPWBlock inverterBlock = powerWizardSetup.Diagram.CreateBlock();
                        inverterBlock.Name = GetInverterOutputName(templateType);
                        inverterBlock.Location = new Tuple<int, int>(column, 0);
                        // input/output
                        inverterBlock.Inputs.Add(new BlockConnector(inverterBlock, "in"));
                        inverterBlock.Outputs.Add(new BlockConnector(inverterBlock, "out"));

                        ClassicToCreatorConverter.SetImageToBlock(inverterBlock, GetInverterOutputImage(templateType));

                        // This output point comes first in the first cycle group, so with its
                        // three-phase method it becomes the master and gets a current detector.
                        SetBlockMeasurement<AC3Phase_Phase2ArtificialStarMMInfo>(inverterBlock, powerWizardSetup, ClassicToCreatorConverter.MeasurementLocation.Output, 0);

                        inverterBlocks.Add(inverterBlock);

                        column++;
                        break;
                    }
                // Two separate inverter blocks are stacked on rows 0 and 1 of one column, each
                // with only an output connector. They become blocks 0 and 1, and their output
                // points take positions 0 and 1 of the first cycle group, each with its own
                // detector.
                case PWTemplateType.eSource_eDetector_DualInverter:
                    {
                        IPWBlock inverterBlock1 = powerWizardSetup.Diagram.CreateBlock();
                        inverterBlock1.Name = "Inverter1";
                        inverterBlock1.Location = new Tuple<int, int>(column, 0);
                        // output
                        inverterBlock1.Outputs.Add(new BlockConnector(inverterBlock1, "out"));

                        ClassicToCreatorConverter.SetImageToBlock(inverterBlock1, GetInverterOutputImage(templateType));

                        SetBlockMeasurement<AC3Phase_Phase2ArtificialStarMMInfo>(inverterBlock1, powerWizardSetup, ClassicToCreatorConverter.MeasurementLocation.Output, 0);

                        IPWBlock inverterBlock2 = powerWizardSetup.Diagram.CreateBlock();
                        inverterBlock2.Name = "Inverter2";
                        // Row 1 puts the second inverter under the first. The wiring step then
                        // finds both in this column and can connect each to the eAxle column that
                        // follows.
                        inverterBlock2.Location = new Tuple<int, int>(column, 1);
                        // output
                        inverterBlock2.Outputs.Add(new BlockConnector(inverterBlock2, "out"));

                        ClassicToCreatorConverter.SetImageToBlock(inverterBlock2, GetInverterOutputImage(templateType));

                        SetBlockMeasurement<AC3Phase_Phase2ArtificialStarMMInfo>(inverterBlock2, powerWizardSetup, ClassicToCreatorConverter.MeasurementLocation.Output, 0);

                        inverterBlocks.Add(inverterBlock1);
                        inverterBlocks.Add(inverterBlock2);

                        // The column advances once for both stacked inverters, as in the dual
                        // power source cases.
                        column++;
                        break;
                    }
                // These templates get a middle block with connectors and an image but no
                // measurement method.
                case PWTemplateType.Load_DC:
                case PWTemplateType.Mains_Load_AC1Phase_AC3Phase:
                    {
                        // config input/output
                        IPWBlock inverterBlock = powerWizardSetup.Diagram.CreateBlock();
                        inverterBlock.Name = GetInverterOutputName(templateType);
                        inverterBlock.Location = new Tuple<int, int>(column, 0);
                        inverterBlock.Inputs.Add(new BlockConnector(inverterBlock, "in"));
                        inverterBlock.Outputs.Add(new BlockConnector(inverterBlock, "out"));

                        ClassicToCreatorConverter.SetImageToBlock(inverterBlock, GetInverterOutputImage(templateType));

                        // With no method on this block, AssignChannels for Load_DC reads blocks 0
                        // and 2 and leaves this block 1 alone.
                        inverterBlocks.Add(inverterBlock);

                        column++;
                        break;
                    }
                // Grid creates no inverter block, so the column counter is not advanced.
                case PWTemplateType.Grid:
                    {
                        // no output
                        break;
                    }
            }

            return inverterBlocks;
        }

        /// <summary>
        /// Create the mechanical output associated to the selected template.
        /// </summary>
        /// <param name="templateType">Selected template.</param>
        /// <param name="powerWizardSetup">Power Wizard setup.</param>
        /// <param name="column">Column counter.</param>
        private static List<IPWBlock> MechanicalSetup(PWTemplateType templateType, IPWSetup powerWizardSetup, ref int column)
        {
            if (powerWizardSetup == null)
            {
                return new List<IPWBlock>();
            }

            // setup creator and block positions..
            List<IPWBlock> mechanicalBlocks = new List<IPWBlock>();
            // e_MachineWith_2_eAxles has no case here, so it gets no mechanical block. Grid is
            // listed but builds nothing.
            switch (templateType)
            {
                case PWTemplateType.Mains_Star:
                case PWTemplateType.Mains_AC1Phase:
                    {
                        IPWBlock mechanicalBlock = powerWizardSetup.Diagram.CreateBlock();
                        // Both templates of this case fall to GetMechanicalName's default, so the
                        // block is named "Motor".
                        mechanicalBlock.Name = GetMechanicalName(templateType);
                        mechanicalBlock.Location = new Tuple<int, int>(column, 0);
                        // inputs/outputs
                        mechanicalBlock.Inputs.Add(new BlockConnector(mechanicalBlock, "in"));
                        mechanicalBlock.Outputs.Add(new BlockConnector(mechanicalBlock, "out"));

                        ClassicToCreatorConverter.SetImageToBlock(mechanicalBlock, GetMechanicalImage(templateType));

                        // The all-digital mechanical method goes on the output. AssignChannels
                        // gives it one digital torque/speed tuple on recorder 0, channel 0.
                        SetBlockMeasurement<MechanicalMM_AllDigitalInfo>(mechanicalBlock, powerWizardSetup, ClassicToCreatorConverter.MeasurementLocation.Output, 0);

                        mechanicalBlocks.Add(mechanicalBlock);

                        column++;
                        break;
                    }
                // These templates share the same two-input motor block whether the single or the
                // dual inverter layout feeds it.
                case PWTemplateType.Dual_Inverter_Parallel_Star:
                case PWTemplateType.Dual_Inverter_Series_Star:
                case PWTemplateType.Single_Inverter_Parallel_Star:
                    {
                        IPWBlock mechanicalBlock = powerWizardSetup.Diagram.CreateBlock();
                        mechanicalBlock.Name = GetMechanicalName(templateType);
                        mechanicalBlock.Location = new Tuple<int, int>(column, 0);
                        // inputs
                        mechanicalBlock.Inputs.Add(new BlockConnector(mechanicalBlock, "in1"));
                        mechanicalBlock.Inputs.Add(new BlockConnector(mechanicalBlock, "in2"));
                        // output
                        mechanicalBlock.Outputs.Add(new BlockConnector(mechanicalBlock, "out"));

                        ClassicToCreatorConverter.SetImageToBlock(mechanicalBlock, GetMechanicalImage(templateType));

                        SetBlockMeasurement<MechanicalMM_AllDigitalInfo>(mechanicalBlock, powerWizardSetup, ClassicToCreatorConverter.MeasurementLocation.Output, 0);

                        mechanicalBlocks.Add(mechanicalBlock);

                        column++;
                        break;
                    }
                // These two templates measure torque as an analog signal and speed digitally,
                // unlike the all-digital method of the other motor cases.
                case PWTemplateType.Mains_Delta_Arron:
                case PWTemplateType.Mains_Delta:
                    {
                        IPWBlock mechanicalBlock = powerWizardSetup.Diagram.CreateBlock();
                        mechanicalBlock.Name = GetMechanicalName(templateType);
                        mechanicalBlock.Location = new Tuple<int, int>(column, 0);
                        // input/output
                        mechanicalBlock.Inputs.Add(new BlockConnector(mechanicalBlock, "in"));
                        mechanicalBlock.Outputs.Add(new BlockConnector(mechanicalBlock, "out"));
                        // digital speed and analog torque channels
                        ClassicToCreatorConverter.SetImageToBlock(mechanicalBlock, GetMechanicalImage(templateType));

                        // Because of this method, AssignChannels asks these templates for an
                        // AnalogTorqueVoltage channel. GetChannel finds that channel by walking
                        // the recorders for a free analog torque input.
                        SetBlockMeasurement<MechanicalMM_SpeedDigitalTorqueAnalogInfo>(mechanicalBlock, powerWizardSetup, ClassicToCreatorConverter.MeasurementLocation.Output, 0);

                        mechanicalBlocks.Add(mechanicalBlock);

                        column++;
                        break;
                    }
                // These templates build a motor and a generator in consecutive columns. They are
                // the only ones where the mechanical stage contributes two blocks on row 0.
                case PWTemplateType.Mains_Load:
                case PWTemplateType.Mains_Load_Delta:
                    {
                        IPWBlock mechanicalBlock = powerWizardSetup.Diagram.CreateBlock();
                        // The motor and generator sit in consecutive columns, so the column
                        // advances by two. The motor is measured on its output and the generator
                        // on its input.
                        mechanicalBlock.Name = "Motor";
                        mechanicalBlock.Location = new Tuple<int, int>(column, 0);
                        // input/output
                        mechanicalBlock.Inputs.Add(new BlockConnector(mechanicalBlock, "in"));
                        mechanicalBlock.Outputs.Add(new BlockConnector(mechanicalBlock, "out"));

                        ClassicToCreatorConverter.SetImageToBlock(mechanicalBlock, GetMechanicalImage(templateType));

                        SetBlockMeasurement<MechanicalMM_AllDigitalInfo>(mechanicalBlock, powerWizardSetup, ClassicToCreatorConverter.MeasurementLocation.Output, 0);

                        IPWBlock mechanicalBlock2 = powerWizardSetup.Diagram.CreateBlock();
                        mechanicalBlock2.Name = "Generator";
                        // The Generator is placed at column + 1 directly rather than by
                        // incrementing. Column is advanced by two only after both blocks are
                        // built.
                        mechanicalBlock2.Location = new Tuple<int, int>(column + 1, 0);
                        mechanicalBlock2.Inputs.Add(new BlockConnector(mechanicalBlock2, "in"));
                        mechanicalBlock2.Outputs.Add(new BlockConnector(mechanicalBlock2, "out"));

                        ClassicToCreatorConverter.SetImageToBlock(mechanicalBlock2, GetMechanicalImage(templateType));

                        // The Generator is measured on its input, so AssignChannels reads
                        // Inputs[0] of block 3 for it while it reads Outputs[0] of block 2 for the
                        // Motor.
                        SetBlockMeasurement<MechanicalMM_AllDigitalInfo>(mechanicalBlock2, powerWizardSetup, ClassicToCreatorConverter.MeasurementLocation.Input, 0);

                        mechanicalBlocks.Add(mechanicalBlock);
                        mechanicalBlocks.Add(mechanicalBlock2);

                        // The brake inverter and sink then land in the next two columns, which are
                        // 4 and 5 in Mains_Load.
                        column = column + 2;
                        break;
                    }
                // These templates build a single eAxle block with the eAxle method on its output.
                case PWTemplateType.eAxle:
                case PWTemplateType.eSource_eDetector:
                case PWTemplateType.eSource_eDetector_AC_Mains:
                    {
                        // config input/output
                        IPWBlock mechanicalBlock = powerWizardSetup.Diagram.CreateBlock();
                        mechanicalBlock.Name = GetMechanicalName(templateType);
                        mechanicalBlock.Location = new Tuple<int, int>(column, 0);
                        mechanicalBlock.Inputs.Add(new BlockConnector(mechanicalBlock, "in"));
                        mechanicalBlock.Outputs.Add(new BlockConnector(mechanicalBlock, "out"));

                        ClassicToCreatorConverter.SetImageToBlock(mechanicalBlock, GetMechanicalImage(templateType));

                        // AssignChannels fills the eAxle method with two torque/speed tuples, on
                        // channels 0 and 1 of one recorder, which become phases 1 and 2.
                        SetBlockMeasurement<eAxleMMInfo>(mechanicalBlock, powerWizardSetup, ClassicToCreatorConverter.MeasurementLocation.Output, 0);

                        mechanicalBlocks.Add(mechanicalBlock);

                        column++;
                        break;
                    }
                // This is the only case where each eAxle block carries a method on both its input
                // and its output connector.
                case PWTemplateType.dual_eAxle_Common_DC_Mains:
                    {
                        // inputs/outputs
                        IPWBlock mechanicalBlock = powerWizardSetup.Diagram.CreateBlock();
                        // The eAxles are numbered by name and stacked on rows 0 and 1. In
                        // Diagram.Blocks they follow the single power source as blocks 1 and 2.
                        mechanicalBlock.Name = "eAxle1";
                        mechanicalBlock.Location = new Tuple<int, int>(column, 0);
                        mechanicalBlock.Inputs.Add(new BlockConnector(mechanicalBlock, "in"));
                        mechanicalBlock.Outputs.Add(new BlockConnector(mechanicalBlock, "out"));

                        ClassicToCreatorConverter.SetImageToBlock(mechanicalBlock, GetMechanicalImage(templateType));

                        // Each eAxle of the common-DC layout is measured on both sides: DC at the
                        // input and the eAxle method at the output.
                        SetBlockMeasurement<DC1PhaseMMInfo>(mechanicalBlock, powerWizardSetup, ClassicToCreatorConverter.MeasurementLocation.Input, 0);
                        // AssignChannels sets one current/voltage tuple on the input, on recorder
                        // 0 at channels 1 and 2, and two torque/speed tuples on the output of each
                        // eAxle.
                        SetBlockMeasurement<eAxleMMInfo>(mechanicalBlock, powerWizardSetup, ClassicToCreatorConverter.MeasurementLocation.Output, 0);

                        IPWBlock mechanicalBlock2 = powerWizardSetup.Diagram.CreateBlock();
                        mechanicalBlock2.Name = "eAxle2";
                        mechanicalBlock2.Location = new Tuple<int, int>(column, 1);
                        mechanicalBlock2.Inputs.Add(new BlockConnector(mechanicalBlock2, "in"));
                        mechanicalBlock2.Outputs.Add(new BlockConnector(mechanicalBlock2, "out"));

                        ClassicToCreatorConverter.SetImageToBlock(mechanicalBlock2, GetMechanicalImage(templateType));

                        SetBlockMeasurement<DC1PhaseMMInfo>(mechanicalBlock2, powerWizardSetup, ClassicToCreatorConverter.MeasurementLocation.Input, 0);
                        SetBlockMeasurement<eAxleMMInfo>(mechanicalBlock2, powerWizardSetup, ClassicToCreatorConverter.MeasurementLocation.Output, 0);

                        mechanicalBlocks.Add(mechanicalBlock);
                        mechanicalBlocks.Add(mechanicalBlock2);

                        column++;
                        break;
                    }
                // These templates build the same stacked eAxle pair but measure only the outputs.
                // Their input connectors exist for wiring and carry no method.
                case PWTemplateType.dual_eDetector_Common_DC_Mains:
                case PWTemplateType.eSource_eDetector_DualInverter:
                    {
                        IPWBlock mechanicalBlock = powerWizardSetup.Diagram.CreateBlock();
                        mechanicalBlock.Name = "eAxle1";
                        mechanicalBlock.Location = new Tuple<int, int>(column, 0);
                        // inputs/outputs
                        mechanicalBlock.Inputs.Add(new BlockConnector(mechanicalBlock, "in"));
                        mechanicalBlock.Outputs.Add(new BlockConnector(mechanicalBlock, "out"));

                        ClassicToCreatorConverter.SetImageToBlock(mechanicalBlock, GetMechanicalImage(templateType));

                        // The first eAxle's output takes recorder 0 in AssignChannels and the
                        // second's takes recorder 1, each with two torque/speed tuples.
                        SetBlockMeasurement<eAxleMMInfo>(mechanicalBlock, powerWizardSetup, ClassicToCreatorConverter.MeasurementLocation.Output, 0);

                        IPWBlock mechanicalBlock2 = powerWizardSetup.Diagram.CreateBlock();
                        mechanicalBlock2.Name = "eAxle2";
                        mechanicalBlock2.Location = new Tuple<int, int>(column, 1);
                        mechanicalBlock2.Inputs.Add(new BlockConnector(mechanicalBlock2, "in"));
                        mechanicalBlock2.Outputs.Add(new BlockConnector(mechanicalBlock2, "out"));

                        ClassicToCreatorConverter.SetImageToBlock(mechanicalBlock2, GetMechanicalImage(templateType));

                        SetBlockMeasurement<eAxleMMInfo>(mechanicalBlock2, powerWizardSetup, ClassicToCreatorConverter.MeasurementLocation.Output, 0);

                        mechanicalBlocks.Add(mechanicalBlock);
                        mechanicalBlocks.Add(mechanicalBlock2);

                        column++;
                        break;
                    }
                // Every template in this case gets "Load" from GetMechanicalName and an input
                // connector only.
                case PWTemplateType.Load_AC1Phase:
                case PWTemplateType.Mains_AC1Phase_AC3Phase:
                case PWTemplateType.Load_Star:
                case PWTemplateType.Load_Delta:
                case PWTemplateType.Mains_Load_AC1Phase_AC3Phase:
                case PWTemplateType.eSource_eDetector_eMotor:
                case PWTemplateType.eSource_eDetector_eGenerator:
                    {
                        // These load blocks have only an input connector and no measurement
                        // method.
                        IPWBlock mechanicalBlock = powerWizardSetup.Diagram.CreateBlock();
                        mechanicalBlock.Name = GetMechanicalName(templateType);
                        mechanicalBlock.Location = new Tuple<int, int>(column, 0);
                        // inputs only
                        mechanicalBlock.Inputs.Add(new BlockConnector(mechanicalBlock, "in"));

                        ClassicToCreatorConverter.SetImageToBlock(mechanicalBlock, GetMechanicalImage(templateType));

                        // These blocks have no method, so AssignChannels does not address them.
                        // Load_Star, for example, assigns only block 0.
                        mechanicalBlocks.Add(mechanicalBlock);

                        column++;
                        break;
                    }
                // Load_DC's final block is measured on its input, unlike the other load blocks.
                case PWTemplateType.Load_DC:
                    {
                        IPWBlock mechanicalBlock = powerWizardSetup.Diagram.CreateBlock();
                        mechanicalBlock.Name = GetMechanicalName(templateType);
                        mechanicalBlock.Location = new Tuple<int, int>(column, 0);
                        // input only
                        mechanicalBlock.Inputs.Add(new BlockConnector(mechanicalBlock, "in"));

                        ClassicToCreatorConverter.SetImageToBlock(mechanicalBlock, GetMechanicalImage(templateType));

                        // The Load_DC load block is measured on its input with the AC single-phase
                        // method.
                        SetBlockMeasurement<AC1PhaseMMInfo>(mechanicalBlock, powerWizardSetup, ClassicToCreatorConverter.MeasurementLocation.Input, 0);

                        mechanicalBlocks.Add(mechanicalBlock);

                        column++;
                        break;
                    }
                // Grid builds nothing here, so after its power source column stays at 1.
                case PWTemplateType.Grid:
                    {
                        break;
                    }
            }

            return mechanicalBlocks;
        }

        /// <summary>
        /// Create the inverter input associated to the selected template.
        /// </summary>
        /// <param name="templateType">Selected template.</param>
        /// <param name="powerWizardSetup">Power Wizard setup.</param>
        /// <param name="column">Column counter.</param>
        private static List<IPWBlock> InverterInputSetup(PWTemplateType templateType, IPWSetup powerWizardSetup, ref int column)
        {
            if (powerWizardSetup == null)
            {
                return new List<IPWBlock>();
            }

            // setup creator and block positions..
            List<IPWBlock> inverterBlocks = new List<IPWBlock>();
            // Only the two motor/generator templates have a case. The default branch covers
            // everything else.
            switch (templateType)
            {
                case PWTemplateType.Mains_Load:
                case PWTemplateType.Mains_Load_Delta:
                    {
                        IPWBlock inverterBlock = powerWizardSetup.Diagram.CreateBlock();
                        // The name and image are fixed here, independent of GetInverterOutputName
                        // and GetInverterOutputImage.
                        inverterBlock.Name = "Brake Inverter";
                        inverterBlock.Location = new Tuple<int, int>(column, 0);
                        // input/output
                        inverterBlock.Inputs.Add(new BlockConnector(inverterBlock, "in"));
                        inverterBlock.Outputs.Add(new BlockConnector(inverterBlock, "out"));

                        // The brake inverter is measured on its input side, so AssignChannels
                        // reads Inputs[0] for it.
                        ClassicToCreatorConverter.SetImageToBlock(inverterBlock, Properties.Resources.inverter_100x100);

                        // AssignChannels puts this input's three phases on recorder 2 for both
                        // motor/generator templates.
                        SetBlockMeasurement<AC3Phase_Phase2ArtificialStarMMInfo>(inverterBlock, powerWizardSetup, ClassicToCreatorConverter.MeasurementLocation.Input, 0);

                        inverterBlocks.Add(inverterBlock);

                        column++;
                        break;
                    }
                // All other templates add no inverter input, and the column is left unchanged.
                default:
                    {
                        // no input
                        break;
                    }
            }

            return inverterBlocks;
        }

        /// <summary>
        /// Create the power input associated to the selected template.
        /// </summary>
        /// <param name="templateType">Selected template.</param>
        /// <param name="powerWizardSetup">Power Wizard setup.</param>
        /// <param name="column">Column counter.</param>
        private static List<IPWBlock> PowerInputSetup(PWTemplateType templateType, IPWSetup powerWizardSetup, ref int column)
        {
            if (powerWizardSetup == null)
            {
                return new List<IPWBlock>();
            }

            // setup creator and block positions..
            List<IPWBlock> pwBlocks = new List<IPWBlock>();
            // Both cases name the block "Powersink" but differ in image and measurement method.
            switch (templateType)
            {
                case PWTemplateType.Mains_Load:
                    {
                        IPWBlock pwBlock = powerWizardSetup.Diagram.CreateBlock();
                        pwBlock.Name = "Powersink";
                        pwBlock.Location = new Tuple<int, int>(column, 0);
                        // input
                        pwBlock.Inputs.Add(new BlockConnector(pwBlock, "in"));

                        ClassicToCreatorConverter.SetImageToBlock(pwBlock, Properties.Resources.ac_plug_rotated_100x100);

                        // The sink input uses the three-phase phase-to-neutral method.
                        // AssignChannels puts its three phases on recorder 3, giving Mains_Load
                        // four recorders in total.
                        SetBlockMeasurement<AC3Phase_Phase2NeutralMMInfo>(pwBlock, powerWizardSetup, ClassicToCreatorConverter.MeasurementLocation.Input, 0);

                        pwBlocks.Add(pwBlock);

                        column++;
                        break;
                    }
                case PWTemplateType.Mains_Load_Delta:
                    {
                        IPWBlock pwBlock = powerWizardSetup.Diagram.CreateBlock();
                        pwBlock.Name = "Powersink";
                        pwBlock.Location = new Tuple<int, int>(column, 0);
                        // input
                        pwBlock.Inputs.Add(new BlockConnector(pwBlock, "in"));

                        // The Mains_Load_Delta sink is DC, while the Mains_Load sink is
                        // three-phase.
                        ClassicToCreatorConverter.SetImageToBlock(pwBlock, Properties.Resources.battery_AA_100x100);

                        // The DC method sits on the sink input. AssignChannels gives it one tuple
                        // on recorder 1 channel 1, next to the DC source on recorder 1 channel 0.
                        SetBlockMeasurement<DC1PhaseMMInfo>(pwBlock, powerWizardSetup, ClassicToCreatorConverter.MeasurementLocation.Input, 0);

                        pwBlocks.Add(pwBlock);

                        column++;
                        break;
                    }
                default:
                    {
                        // no input
                        break;
                    }
            }

            return pwBlocks;
        }

        /// <summary>
        /// Attaches the first available measurement method assignable to T to the given connector.
        /// The connector index must exist on the chosen side. A missing method is passed on as
        /// null.
        /// </summary>
        private static void SetBlockMeasurement<T>(IPWBlock block, IPWSetup powerWizardSetup, ClassicToCreatorConverter.MeasurementLocation location, int ConnectorIndex)
        {
            // The lookup happens before the connector is chosen, so a missing info still reaches
            // the converter as null.
            IPWMeasurementMethodInfo mmInfo = GetMeasurementMethodInfo<T>(powerWizardSetup);

            IPWBlockConnector connector = null;
            // Any location other than Input selects the Outputs list.
            if (location == ClassicToCreatorConverter.MeasurementLocation.Input)
            {
                connector = block.Inputs[ConnectorIndex];
            }
            else
            {
                connector = block.Outputs[ConnectorIndex];
            }

            // A connector slot that holds null is skipped, so no measurement is assigned for it.
            if (connector != null)
            {
                // The method is attached to the connector's measurement point. The cycle grouping
                // and AssignChannels read it from there.
                ClassicToCreatorConverter.AssignMeasurementInfoToMeasurementPoint(connector.MeasurementPoint, mmInfo, powerWizardSetup);
            }
        }

        /// <summary>
        /// Returns the first available method info assignable to T, or null when the factory or a
        /// match is missing. The factory's list order decides the match.
        /// </summary>
        private static IPWMeasurementMethodInfo GetMeasurementMethodInfo<T>(IPWSetup powerWizardSetup)
        {
            // The null-conditional chain means a null setup, a null factory or a null list all end
            // at the check below.
            IReadOnlyList<IPWMeasurementMethodInfo> mmInfos = powerWizardSetup?.MeasurementMethodFactory?.GetAvailableMeasurementMethodInfo();
            if (mmInfos == null)
            {
                return null;
            }

            foreach (IPWMeasurementMethodInfo mmInfo in mmInfos)
            {
                // `is T` also accepts types derived from T, so the first entry that is T or
                // derives from it wins.
                if (mmInfo is T)
                {
                    return mmInfo;
                }
            }

            // Null is returned when no entry matches. SetBlockMeasurement passes this null on to
            // the converter.
            return null;
        }

        /// <summary>
        /// The first point, or the second for eSource_eDetector_eMotor,
        /// eSource_eDetector_eGenerator and Load_DC, gets the real cycle provider. Every other
        /// point links to it. An empty or null list changes nothing.
        /// </summary>
        private static void SetBlockCycleDetection(List<IPWMeasurementPoint> measurementPoints, IPWSetup powerWizardSetup, PWTemplateType templateType)
        {
            // An empty group returns before the template test, so no detector or link is created
            // for it.
            if (measurementPoints == null || measurementPoints.Count <= 0)
            {
                return;
            }

            // The dual-inverter eSource layout runs two independent cycle chains. Point 0 and
            // point 1 each get a detector, point 2 links to point 0, and point 3 links to point 1.
            // In the first group these are the two inverters followed by the two eAxles.
            if (templateType == PWTemplateType.eSource_eDetector_DualInverter)
            {
                IPWMeasurementPoint first = measurementPoints[0];
                // This template is in CreateCycleDetect's current list, so position 0 gets a
                // current detector.
                first.CycleProvider = CreateCycleDetect(powerWizardSetup, templateType);

                // Counts are checked before indexing, so a group with only one or two points gets
                // only the detectors and links that fit.
                if (measurementPoints.Count > 2)
                {
                    IPWCycleProviderLink cycleLink = CreateCycleLink(powerWizardSetup);
                    cycleLink.Link = first;
                    measurementPoints[2].CycleProvider = cycleLink;
                }

                // The reference is cleared so that point 3 is linked to nothing but point 1.
                first = null;
                // Position 1 gets its own detector, making it the head of the second chain rather
                // than a link to position 0.
                if (measurementPoints.Count > 1)
                {
                    first = measurementPoints[1];
                    first.CycleProvider = CreateCycleDetect(powerWizardSetup, templateType);
                }

                if (measurementPoints.Count > 3)
                {
                    IPWCycleProviderLink cycleLink = CreateCycleLink(powerWizardSetup);
                    cycleLink.Link = first;
                    measurementPoints[3].CycleProvider = cycleLink;
                }
            }
            else
            {
                // The master defaults to position 0, which is the first stage appended by
                // CreateDiagram for this group.
                IPWMeasurementPoint masterMP = measurementPoints[0];

                // specific cases-------------------------------------------------------------------------------------------------------------
                // conditions to create cycle detect on another mp
                if (templateType == PWTemplateType.eSource_eDetector_eMotor ||
                    templateType == PWTemplateType.eSource_eDetector_eGenerator ||
                    templateType == PWTemplateType.Load_DC)
                {
                    // For these templates the second point is the master, so the list must hold at
                    // least two points.
                    masterMP = measurementPoints[1];
                }

                // A DC master has no waveform to detect, so it uses a fixed interval instead of a
                // detector.
                if (masterMP.MeasurementMethod.MeasurementMethodInfo is DC1PhaseMMInfo)
                {
                    // GetCycleTimedProvider sets a fixed interval on the provider it creates. For
                    // a eAxle template whose group starts with a DC power output, the master
                    // therefore gets this timed provider.
                    masterMP.CycleProvider = GetCycleTimedProvider(powerWizardSetup);
                }
                else
                {
                    // A template missing from CreateCycleDetect's lists, such as
                    // e_MachineWith_2_eAxles, gets null here.
                    masterMP.CycleProvider = CreateCycleDetect(powerWizardSetup, templateType);
                }
                // link other mps -------------------------------------------------------------
                foreach (IPWMeasurementPoint mp in measurementPoints)
                {
                    // Points are linked by reference to the master, so the master itself is
                    // skipped.
                    if (mp != masterMP)
                    {
                        // Each non-master point gets its own link instance, and all of them point
                        // to the same master.
                        IPWCycleProviderLink cycleLink = CreateCycleLink(powerWizardSetup);
                        cycleLink.Link = masterMP;
                        // A non-master point that appears twice in the list is given a link twice,
                        // and the second link replaces the first.
                        mp.CycleProvider = cycleLink;
                    }
                }
            }
        }

        /// <summary>
        /// Current-based detection serves the inverter and eAxle templates, and voltage-based
        /// detection serves the load and eSource machine templates. Any other template gets null.
        /// </summary>
        private static IPWCycleDetector CreateCycleDetect(IPWSetup powerWizardSetup, PWTemplateType templateType)
        {
            // The choice depends only on the template, not on the point's method. Both masters of
            // a template therefore get the same detector kind whenever neither is DC.
            switch (templateType)
            {
                case PWTemplateType.Grid:
                case PWTemplateType.Mains_Star:
                case PWTemplateType.Mains_AC1Phase:
                case PWTemplateType.Mains_Delta_Arron:
                case PWTemplateType.Mains_Delta:
                case PWTemplateType.Mains_Load:
                case PWTemplateType.Mains_Load_Delta:
                case PWTemplateType.Dual_Inverter_Parallel_Star:
                case PWTemplateType.Dual_Inverter_Series_Star:
                case PWTemplateType.Single_Inverter_Parallel_Star:
                case PWTemplateType.eAxle:
                case PWTemplateType.dual_eAxle_Common_DC_Mains:
                case PWTemplateType.dual_eDetector_Common_DC_Mains:
                case PWTemplateType.eSource_eDetector:
                case PWTemplateType.eSource_eDetector_AC_Mains:
                case PWTemplateType.eSource_eDetector_DualInverter:
                    {
                        // Example: in Mains_Load the first-group master (the inverter output) and
                        // the second-group master (the brake inverter input) both get a current
                        // detector from here.
                        return CreateCurrentCycleDetect(powerWizardSetup);
                    }
                case PWTemplateType.Load_AC1Phase:
                case PWTemplateType.Mains_AC1Phase_AC3Phase:
                case PWTemplateType.Load_DC:
                case PWTemplateType.Load_Star:
                case PWTemplateType.Load_Delta:
                case PWTemplateType.Mains_Load_AC1Phase_AC3Phase:
                case PWTemplateType.eSource_eDetector_eMotor:
                case PWTemplateType.eSource_eDetector_eGenerator:
                    {
                        // Load_DC's master, at position 1, receives a voltage detector only when
                        // its method is not DC1Phase. Otherwise SetBlockCycleDetection uses
                        // GetCycleTimedProvider instead.
                        return CreateVoltageCycleDetect(powerWizardSetup);
                    }
                default:
                    {
                        // A null detector is assigned to the master as it is. The links created
                        // afterwards still point to that master.
                        return null;
                    }
            }
        }

        /// <summary>
        /// This returns a detector built from the first current-based info that the manager lists.
        /// </summary>
        private static IPWCycleDetector CreateCurrentCycleDetect(IPWSetup powerWizardSetup)
        {
            // Each factory below creates a provider from the first available info of the wanted
            // kind. It returns null when the manager or a matching info is missing.
            IReadOnlyList<IPWCycleProviderInfo> availableProviders = powerWizardSetup?.CycleDetectorManager?.AvailableProviders;
            if (availableProviders == null)
            {
                return null;
            }

            foreach (IPWCycleProviderInfo providerInfo in availableProviders)
            {
                if (providerInfo is IPWCycleDetectorConfigSetupCurrentInfo)
                {
                    // `as IPWCycleDetector` yields null if the created provider is not a detector.
                    // The method returns at that point without trying later infos.
                    return powerWizardSetup?.CycleDetectorManager?.CreateCycleProvider(providerInfo) as IPWCycleDetector;
                }
            }

            // Null is also returned when the manager lists no current-based info.
            return null;
        }

        /// <summary>
        /// This mirrors the current variant but matches voltage-based setup infos. The first match
        /// in the manager's order decides.
        /// </summary>
        private static IPWCycleDetector CreateVoltageCycleDetect(IPWSetup powerWizardSetup)
        {
            IReadOnlyList<IPWCycleProviderInfo> availableProviders = powerWizardSetup?.CycleDetectorManager?.AvailableProviders;
            if (availableProviders == null)
            {
                return null;
            }

            foreach (IPWCycleProviderInfo providerInfo in availableProviders)
            {
                if (providerInfo is IPWCycleDetectorConfigSetupVoltageInfo)
                {
                    return powerWizardSetup?.CycleDetectorManager?.CreateCycleProvider(providerInfo) as IPWCycleDetector;
                }
            }

            return null;
        }

        /// <summary>
        /// Link infos are matched in the same way. SetBlockCycleDetection sets the returned link's
        /// Link to the master of its group.
        /// </summary>
        private static IPWCycleProviderLink CreateCycleLink(IPWSetup powerWizardSetup)
        {
            IReadOnlyList<IPWCycleProviderInfo> availableProviders = powerWizardSetup?.CycleDetectorManager?.AvailableProviders;
            if (availableProviders == null)
            {
                return null;
            }

            foreach (IPWCycleProviderInfo providerInfo in availableProviders)
            {
                if (providerInfo is IPWCycleProviderLinkInfo)
                {
                    // The `as` cast returns null if the created provider is not a link. Callers
                    // then assign Link on that result.
                    return powerWizardSetup?.CycleDetectorManager?.CreateCycleProvider(providerInfo) as IPWCycleProviderLink;
                }
            }

            return null;
        }

        /// <summary>
        /// This creates the fixed-interval provider that SetBlockCycleDetection gives to DC
        /// masters.
        /// </summary>
        private static IPWCycleProvider GetCycleTimedProvider(IPWSetup powerWizardSetup)
        {
            IPWCycleInterval cycleTimedProvider = null;

            IReadOnlyList<IPWCycleProviderInfo> availableProviders = powerWizardSetup?.CycleDetectorManager?.AvailableProviders;
            if (availableProviders == null)
            {
                return null;
            }

            foreach (IPWCycleProviderInfo providerInfo in availableProviders)
            {
                if (providerInfo is IPWCycleIntervalInfo)
                {
                    // Setting Interval relies on the created provider being an IPWCycleInterval.
                    // The `as` cast gives no other value to fall back on.
                    cycleTimedProvider = powerWizardSetup?.CycleDetectorManager?.CreateCycleProvider(providerInfo) as IPWCycleInterval;
                    // Fixed cycle interval used for DC masters.
                    cycleTimedProvider.Interval = 0.5;
                    // The first interval info found is used, and later interval infos are ignored.
                    return cycleTimedProvider;
                }
            }

            return null;
        }

        /// <summary>
        /// This maps the mains, motor/generator and inverter templates to an eDrive mode. Every
        /// eAxle, eSource and load template takes the default. CreateDiagram passes the result to
        /// every efficiency-block call.
        /// </summary>
        internal static eDriveMode ConvertTemplateToMode(PWTemplateType templateType)
        {
            switch (templateType)
            {
                case PWTemplateType.Grid:
                    return eDriveMode.SingleBoard_Mains;

                case PWTemplateType.Mains_Star:
                    return eDriveMode.SingleBoard_eMachine;

                case PWTemplateType.Mains_AC1Phase:
                    // Mains_AC1Phase and Mains_Delta name explicitly the same mode that the
                    // default returns.
                    return eDriveMode.DriveLine_2Recorders;

                case PWTemplateType.Mains_Delta_Arron:
                    // Mains_Delta_Arron uses a three-recorder mode. AssignChannels uses recorders
                    // 0, 1 and 2 for it, with analog torque on recorder 2.
                    return eDriveMode.DriveLine_3Recorders;

                case PWTemplateType.Mains_Delta:
                    return eDriveMode.DriveLine_2Recorders;

                case PWTemplateType.Mains_Load:
                    // The recorder counts in these two modes match AssignChannels: Mains_Load uses
                    // recorders 0 to 3 and Mains_Load_Delta uses 0 to 2.
                    return eDriveMode.MotorGenerator_4Recorders;

                case PWTemplateType.Mains_Load_Delta:
                    return eDriveMode.MotorGenerator_3Recorders;

                case PWTemplateType.Dual_Inverter_Parallel_Star:
                    // The dual-inverter modes also match AssignChannels: parallel uses recorders 0
                    // to 3, while series and the single-inverter parallel layout use 0 to 2.
                    return eDriveMode.DriveLine_DualInverter_4Recorders;

                case PWTemplateType.Dual_Inverter_Series_Star:
                    return eDriveMode.DriveLine_DualInverter_3Recorders;

                case PWTemplateType.Single_Inverter_Parallel_Star:
                    return eDriveMode.DriveLine_DualInverter_CommonPower_3Recorders;

                // The eAxle, eSource and load templates reach this branch together with any
                // template added later.
                default:
                    return eDriveMode.DriveLine_2Recorders;
            }
        }

        /// <summary>
        /// Names of the power output blocks. Unlisted templates use "Powersource", and the dual
        /// layouts set their own names directly.
        /// </summary>
        private static string GetPowerOutputName(PWTemplateType templateType)
        {
            // Templates that set names directly, such as the dual layouts, never call this lookup.
            switch (templateType)
            {
                case PWTemplateType.Load_AC1Phase:
                    return "Mains";
                case PWTemplateType.Mains_AC1Phase_AC3Phase:
                    return "Mains";
                case PWTemplateType.Load_DC:
                    return "DC";
                case PWTemplateType.Load_Star:
                    return "Mains";
                case PWTemplateType.Load_Delta:
                    return "Mains";
                case PWTemplateType.Mains_Load_AC1Phase_AC3Phase:
                    return "Mains";
                case PWTemplateType.eSource_eDetector_eMotor:
                    // Both eSource machine templates name their source block "Generator".
                    return "Generator";
                case PWTemplateType.eSource_eDetector_eGenerator:
                    return "Generator";
                default:
                    // Grid, Mains_AC1Phase, Mains_Delta, Mains_Load, the eAxle templates and
                    // others reach this default.
                    return "Powersource";
            }
        }

        /// <summary>
        /// The middle-stage block is named by the role it plays in each template, such as grid,
        /// load or transformer, not always an inverter.
        /// </summary>
        private static string GetInverterOutputName(PWTemplateType templateType)
        {
            // Many explicit cases return the same "Inverter" as the default, so only Drive
            // Inverter, Grid, Load and Transformer differ from it.
            switch (templateType)
            {
                case PWTemplateType.Mains_AC1Phase:
                    return "Inverter";
                case PWTemplateType.Mains_Delta_Arron:
                    return "Inverter";
                case PWTemplateType.Mains_Delta:
                    return "Inverter";
                case PWTemplateType.Grid:
                    return "Inverter";
                case PWTemplateType.Dual_Inverter_Parallel_Star:
                    return "Inverter";
                case PWTemplateType.Dual_Inverter_Series_Star:
                    return "Inverter";
                case PWTemplateType.Single_Inverter_Parallel_Star:
                    return "Inverter";
                case PWTemplateType.Mains_Load:
                    return "Inverter";
                case PWTemplateType.Mains_Load_Delta:
                    // Mains_Load_Delta separates this "Drive Inverter" from the "Brake Inverter"
                    // built in InverterInputSetup. Mains_Load keeps the plain "Inverter" name.
                    return "Drive Inverter";
                case PWTemplateType.Mains_Star:
                    // Mains_Star's middle block is named "Grid", yet it carries the same
                    // artificial-star method as the inverter cases.
                    return "Grid";
                case PWTemplateType.Load_AC1Phase:
                    return "Load";
                case PWTemplateType.Mains_AC1Phase_AC3Phase:
                    return "Transformer";
                case PWTemplateType.Load_Star:
                    return "Load";
                case PWTemplateType.Load_Delta:
                    return "Transformer";
                case PWTemplateType.eSource_eDetector_eMotor:
                    return "Load";
                case PWTemplateType.eSource_eDetector_eGenerator:
                    return "Transformer";
                default:
                    // eSource_eDetector_DualInverter does not use this lookup, because it names
                    // its two blocks "Inverter1" and "Inverter2" directly.
                    return "Inverter";
            }
        }

        /// <summary>
        /// The Load_DC template names its load-side block "Mains", which matches its AC-plug image.
        /// </summary>
        private static string GetMechanicalName(PWTemplateType templateType)
        {
            // The motor/generator pair and the eAxle1/eAxle2 pairs set their names directly and do
            // not use this lookup.
            switch (templateType)
            {
                case PWTemplateType.eAxle:
                    return "eAxle";
                case PWTemplateType.eSource_eDetector:
                    return "eAxle";
                case PWTemplateType.eSource_eDetector_AC_Mains:
                    return "eAxle";
                case PWTemplateType.Load_AC1Phase:
                    return "Load";
                case PWTemplateType.Mains_AC1Phase_AC3Phase:
                    return "Load";
                case PWTemplateType.Load_DC:
                    // Load_DC is the only template whose last block is measured on its input. Here
                    // it takes the "Mains" name.
                    return "Mains";
                case PWTemplateType.Load_Star:
                    return "Load";
                case PWTemplateType.Load_Delta:
                    return "Load";
                case PWTemplateType.Mains_Load_AC1Phase_AC3Phase:
                    return "Load";
                case PWTemplateType.eSource_eDetector_eMotor:
                    return "Load";
                case PWTemplateType.eSource_eDetector_eGenerator:
                    return "Load";
                default:
                    // Mains_Star, Mains_AC1Phase, Mains_Delta, Mains_Delta_Arron and the
                    // dual/single inverter templates reach this default.
                    return "Motor";
            }
        }

        /// <summary>
        /// Templates that are not listed get no power output image. The unnamed
        /// e_MachineWith_2_eAxles block never requests one.
        /// </summary>
        private static Bitmap GetPowerOutputImage(PWTemplateType templateType)
        {
            // Templates whose power output is DC-measured mostly map to the battery image, and the
            // three-phase sources to the rotated plug.
            switch (templateType)
            {
                case PWTemplateType.Mains_AC1Phase:
                    return Properties.Resources.battery_AA_100x100;
                case PWTemplateType.Mains_Delta_Arron:
                    return Properties.Resources.ac_plug_rotated_100x100;
                case PWTemplateType.Mains_Delta:
                    return Properties.Resources.ac_plug_rotated_100x100;
                case PWTemplateType.Grid:
                    return Properties.Resources.battery_AA_100x100;
                case PWTemplateType.Dual_Inverter_Parallel_Star:
                    return Properties.Resources.ac_plug_rotated_100x100;
                case PWTemplateType.Dual_Inverter_Series_Star:
                    return Properties.Resources.battery_AA_100x100;
                case PWTemplateType.Single_Inverter_Parallel_Star:
                    return Properties.Resources.ac_plug_rotated_100x100;
                case PWTemplateType.Mains_Load:
                    return Properties.Resources.ac_plug_rotated_100x100;
                case PWTemplateType.Mains_Load_Delta:
                    return Properties.Resources.battery_AA_100x100;
                case PWTemplateType.eAxle:
                    return Properties.Resources.battery_AA_100x100;
                case PWTemplateType.dual_eAxle_Common_DC_Mains:
                    return Properties.Resources.battery_AA_100x100;
                case PWTemplateType.dual_eDetector_Common_DC_Mains:
                    return Properties.Resources.battery_AA_100x100;
                case PWTemplateType.eSource_eDetector:
                    return Properties.Resources.battery_AA_100x100;
                case PWTemplateType.Load_AC1Phase:
                    return Properties.Resources.AC_plug___battery_AA_100x100;
                case PWTemplateType.Mains_AC1Phase_AC3Phase:
                    return Properties.Resources.AC_plug___battery_AA_100x100;
                case PWTemplateType.Load_DC:
                    return Properties.Resources.battery_AA_100x100;
                case PWTemplateType.Load_Star:
                    return Properties.Resources.ac_plug_rotated_100x100;
                case PWTemplateType.Load_Delta:
                    return Properties.Resources.ac_plug_rotated_100x100;
                case PWTemplateType.Mains_Load_AC1Phase_AC3Phase:
                    return Properties.Resources.ac_plug_rotated_100x100;
                case PWTemplateType.eSource_eDetector_eMotor:
                    return Properties.Resources.elec_machine_100x100;
                case PWTemplateType.eSource_eDetector_eGenerator:
                    return Properties.Resources.elec_machine_100x100;
                default:
                    // A null image reaches SetImageToBlock only for a template that has a power
                    // output case but no image case.
                    return null;
            }
        }

        /// <summary>
        /// Transformer images go with the templates that name this block "Transformer". Every other
        /// template shows an inverter.
        /// </summary>
        private static Bitmap GetInverterOutputImage(PWTemplateType templateType)
        {
            // The transformer image goes with the three templates whose middle block
            // GetInverterOutputName calls "Transformer".
            switch (templateType)
            {
                case PWTemplateType.Mains_AC1Phase_AC3Phase:
                    return Properties.Resources.more_transformer_100x100;
                case PWTemplateType.Load_Delta:
                    return Properties.Resources.more_transformer_100x100;
                case PWTemplateType.eSource_eDetector_eGenerator:
                    return Properties.Resources.more_transformer_100x100;
                default:
                    // The brake inverter does not use this lookup; it sets the inverter image
                    // directly.
                    return Properties.Resources.inverter_100x100;
            }
        }

        /// <summary>
        /// Templates that are not listed show an electric machine image.
        /// </summary>
        private static Bitmap GetMechanicalImage(PWTemplateType templateType)
        {
            // Every eAxle and eSource eAxle template maps to the same eAxle image.
            switch (templateType)
            {
                case PWTemplateType.eAxle:
                    return Properties.Resources.eAxle_100x100_rechts;
                case PWTemplateType.dual_eAxle_Common_DC_Mains:
                    return Properties.Resources.eAxle_100x100_rechts;
                case PWTemplateType.dual_eDetector_Common_DC_Mains:
                    return Properties.Resources.eAxle_100x100_rechts;
                case PWTemplateType.eSource_eDetector:
                    return Properties.Resources.eAxle_100x100_rechts;
                case PWTemplateType.eSource_eDetector_AC_Mains:
                    return Properties.Resources.eAxle_100x100_rechts;
                case PWTemplateType.eSource_eDetector_DualInverter:
                    return Properties.Resources.eAxle_100x100_rechts;
                case PWTemplateType.Load_AC1Phase:
                    {
                        return Properties.Resources.ElectricalLoad_100x100;
                    }
                case PWTemplateType.Mains_AC1Phase_AC3Phase:
                    {
                        return Properties.Resources.ElectricalLoad_100x100;
                    }
                case PWTemplateType.Load_DC:
                    {
                        // Load_DC's final block shows a plug image, in line with its "Mains" name
                        // and AC single-phase input method.
                        return Properties.Resources.ac_plug_rotated_100x100;
                    }
                case PWTemplateType.Load_Star:
                case PWTemplateType.Load_Delta:
                    {
                        return Properties.Resources.ElectricalLoad_100x100;
                    }
                case PWTemplateType.Mains_Load_AC1Phase_AC3Phase:
                    {
                        return Properties.Resources.ElectricalLoad_100x100;
                    }
                case PWTemplateType.eSource_eDetector_eMotor:
                case PWTemplateType.eSource_eDetector_eGenerator:
                    {
                        return Properties.Resources.ElectricalLoad_100x100;
                    }
                default:
                    {
                        // The Motor and Generator blocks of the motor/generator templates, and the
                        // single motors, fall to this default.
                        return Properties.Resources.elec_machine_100x100;
                    }
            }
        }

        /// <summary>
        /// This fills the channel setups for a diagram that CreateDiagram has already built for the
        /// same template. The block indices below assume that build order, so Blocks[block] needs
        /// at least as many blocks as the highest index used for the template. The boolean from
        /// AssignPreferredChannelSetup is not used here.
        /// </summary>
        internal static void AssignChannels(PWTemplateType templateType, IPWSetup powerWizardSetup)
        {
            // Channels are mapped only while the acquisition state is DCS_Up. Otherwise the call
            // returns without touching the diagram.
            if (powerWizardSetup == null || powerWizardSetup.PowerWizardHardwareManager?.AcquisitionState != PWAcquisitionState.DCS_Up)
            {
                return;
            }

            // Block numbers below are indices into Diagram.Blocks in the order CreateDiagram adds
            // them: power outputs, inverter outputs, mechanical blocks, inverter inputs, power
            // inputs. Each tuple is one phase. It reads (recorder, channel, type) for the first
            // channel and (recorder, channel, type) for the second. For example, (0, 1, Current,
            // 0, 1, Voltage) is phase 2 on recorder 0, channel 1 for both current and voltage.
            switch (templateType)
            {
                // Grid creates only the power output block, because it has no inverter or
                // mechanical block, so index 0 is its only block.
                case PWTemplateType.Grid:
                    {
                        // Grid's only block is the DC source. The single tuple gives phase 1 on
                        // recorder 0, channel 0, for both current and voltage.
                        int block = 0;
                        Tuple<int, int, PWChannelType, int, int, PWChannelType>[] indexes = new[]
                        {
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.Current, 0, 0, PWChannelType.Voltage),
                        };
                        // The `?.` only covers a null setup, which the check at the top has
                        // already excluded.
                        AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[block].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, indexes);
                        break;
                    }
                // Mains_Star creates no power output block, so the inverter is block 0 and the
                // motor is block 1.
                case PWTemplateType.Mains_Star:
                    {
                        // inverter output
                        int block = 0;
                        Tuple<int, int, PWChannelType, int, int, PWChannelType>[] indexes = new[]
                        {
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.Current, 0, 0, PWChannelType.Voltage),
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 1, PWChannelType.Current, 0, 1, PWChannelType.Voltage),
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 2, PWChannelType.Current, 0, 2, PWChannelType.Voltage),
                        };
                        // Three tuples cover three phases on recorder 0. On a recorder type other
                        // than EC200_C600, EC201_C600 and EC210_C204 with 8 channels, phase 3
                        // voltage resolves to channel 2 + 4 = 6.
                        AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[block].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, indexes);

                        // mechanical output
                        block = 1;
                        indexes = new[]
                        {
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.DigitalTorqueFrequency, 0, 0, PWChannelType.DigitalSpeedFrequency),
                        };
                        // Torque and speed both ask for recorder 0, index 0. In GetChannel their
                        // upper bound is the recorder's timer/counter channel count, not its full
                        // channel count.
                        AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[block].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, indexes);
                        break;
                    }
                case PWTemplateType.Mains_AC1Phase:
                    {
                        // inverter out
                        int block = 1;
                        Tuple<int, int, PWChannelType, int, int, PWChannelType>[] indexes = new[]
                        {
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.Current, 0, 0, PWChannelType.Voltage),
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 1, PWChannelType.Current, 0, 1, PWChannelType.Voltage),
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 2, PWChannelType.Current, 0, 2, PWChannelType.Voltage),
                        };
                        // The inverter is assigned before the power source, so it is the first to
                        // claim recorder 0.
                        AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[block].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, indexes);
                        // power out
                        block = 0;
                        indexes = new[]
                        {
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 0, PWChannelType.Current, 1, 0, PWChannelType.Voltage),
                        };
                        // The DC source asks for recorder 1 channel 0. Its lowest slot is 1, so
                        // the previous-slot pass can accept a candidate on recorder 0 or 1 before
                        // the exact match is tried.
                        AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[block].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, indexes);
                        // mechanical out
                        block = 2;
                        indexes = new[]
                        {
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.DigitalTorqueFrequency, 0, 0, PWChannelType.DigitalSpeedFrequency),
                        };
                        // The motor's digital tuple also names recorder 0, which it shares with
                        // the inverter's analog channels.
                        AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[block].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, indexes);
                        break;
                    }
                case PWTemplateType.Mains_Delta_Arron:
                    {
                        // inverter out
                        int block = 1;
                        Tuple<int, int, PWChannelType, int, int, PWChannelType>[] indexes = new[]
                        {
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.Current, 0, 0, PWChannelType.Voltage),
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 1, PWChannelType.Current, 0, 1, PWChannelType.Voltage),
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 2, PWChannelType.Current, 0, 2, PWChannelType.Voltage),
                        };
                        AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[block].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, indexes);
                        // power out
                        block = 0;
                        indexes = new[]
                        {
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 0, PWChannelType.Current, 1, 0, PWChannelType.Voltage),
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 1, PWChannelType.Current, 1, 1, PWChannelType.Voltage),
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 2, PWChannelType.Current, 1, 2, PWChannelType.Voltage),
                        };
                        // The three-phase source takes recorder 1, channels 0 to 2, while the
                        // inverter keeps recorder 0.
                        AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[block].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, indexes);
                        // mechanical out
                        block = 2;
                        indexes = new[]
                        {
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(2, 0, PWChannelType.AnalogTorqueVoltage, 0, 0, PWChannelType.DigitalSpeedFrequency),
                        };
                        // Analog torque asks for recorder 2 and speed for recorder 0, so the
                        // lowest slot is 0 and the previous-slot pass accepts only setups on
                        // recorder 0. The analog torque lookup first walks recorders 0 to 2 for a
                        // free channel.
                        AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[block].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, indexes);
                        break;
                    }
                case PWTemplateType.Mains_Delta:
                    {
                        // inverter out
                        int block = 1;
                        Tuple<int, int, PWChannelType, int, int, PWChannelType>[] indexes = new[]
                        {
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.Current, 0, 0, PWChannelType.Voltage),
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 1, PWChannelType.Current, 0, 1, PWChannelType.Voltage),
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 2, PWChannelType.Current, 0, 2, PWChannelType.Voltage),
                        };
                        AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[block].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, indexes);
                        // power out
                        block = 0;
                        indexes = new[]
                        {
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 0, PWChannelType.Current, 1, 0, PWChannelType.Voltage),
                        };
                        // Mains_Delta's single-phase source uses one tuple on recorder 1, which is
                        // the DriveLine_2Recorders layout.
                        AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[block].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, indexes);
                        // mechanical out
                        block = 2;
                        indexes = new[]
                        {
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 1, PWChannelType.AnalogTorqueVoltage, 0, 0, PWChannelType.DigitalSpeedFrequency),
                        };
                        // Analog torque asks for recorder 1 channel 1. The analog walk ignores the
                        // channel index and searches recorders 0 and 1 before the plain lookup at
                        // index 1.
                        AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[block].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, indexes);
                        break;
                    }
                case PWTemplateType.Mains_Load:
                    {
                        // inverter output
                        int block = 1;
                        Tuple<int, int, PWChannelType, int, int, PWChannelType>[] indexes = new[]
                        {
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.Current, 0, 0, PWChannelType.Voltage),
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 1, PWChannelType.Current, 0, 1, PWChannelType.Voltage),
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 2, PWChannelType.Current, 0, 2, PWChannelType.Voltage),
                        };
                        // The inverter takes recorder 0, as in the single-motor templates.
                        AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[block].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, indexes);

                        // power output
                        block = 0;
                        indexes = new[]
                        {
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 0, PWChannelType.Current, 1, 0, PWChannelType.Voltage),
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 1, PWChannelType.Current, 1, 1, PWChannelType.Voltage),
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 2, PWChannelType.Current, 1, 2, PWChannelType.Voltage),
                        };
                        // The three-phase source takes recorder 1.
                        AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[block].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, indexes);

                        // brake inverter input
                        block = 4;
                        indexes = new[]
                        {
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(2, 0, PWChannelType.Current, 2, 0, PWChannelType.Voltage),
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(2, 1, PWChannelType.Current, 2, 1, PWChannelType.Voltage),
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(2, 2, PWChannelType.Current, 2, 2, PWChannelType.Voltage),
                        };
                        // The brake inverter and power sink carry their measurement on Inputs[0],
                        // not on Outputs.
                        AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[block].Inputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, indexes);

                        // power input
                        block = 5;
                        indexes = new[]
                        {
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(3, 0, PWChannelType.Current, 3, 0, PWChannelType.Voltage),
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(3, 1, PWChannelType.Current, 3, 1, PWChannelType.Voltage),
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(3, 2, PWChannelType.Current, 3, 2, PWChannelType.Voltage),
                        };
                        // The sink takes recorder 3. Its lowest slot is 3, so the previous-slot
                        // pass can accept a setup anywhere on recorders 0 to 3.
                        AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[block].Inputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, indexes);

                        // motor output
                        block = 2;
                        indexes = new[]
                        {
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.DigitalTorqueFrequency, 0, 0, PWChannelType.DigitalSpeedFrequency),
                        };
                        // The motor and generator are assigned after block 4. The digital-torque
                        // check in AssignChannelsFromPreviousSlots compares against block 4's
                        // input config, so assigning them earlier would change what that check
                        // sees.
                        AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[block].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, indexes);

                        // generator input
                        block = 3;
                        indexes = new[]
                        {
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(2, 0, PWChannelType.DigitalTorqueFrequency, 2, 0, PWChannelType.DigitalSpeedFrequency),
                        };
                        // The generator's torque/speed asks for recorder 2, the same recorder as
                        // the brake inverter's three phases.
                        AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[block].Inputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, indexes);
                        break;
                    }
                case PWTemplateType.Mains_Load_Delta:
                    {
                        // inverter output
                        int block = 1;
                        Tuple<int, int, PWChannelType, int, int, PWChannelType>[] indexes = new[]
                        {
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.Current, 0, 0, PWChannelType.Voltage),
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 1, PWChannelType.Current, 0, 1, PWChannelType.Voltage),
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 2, PWChannelType.Current, 0, 2, PWChannelType.Voltage),
                        };
                        AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[block].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, indexes);

                        // power output
                        block = 0;
                        indexes = new[]
                        {
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 0, PWChannelType.Current, 1, 0, PWChannelType.Voltage),
                        };
                        // Mains_Load_Delta's DC source takes recorder 1 channel 0.
                        AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[block].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, indexes);

                        // brake inverter input
                        block = 4;
                        indexes = new[]
                        {
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(2, 0, PWChannelType.Current, 2, 0, PWChannelType.Voltage),
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(2, 1, PWChannelType.Current, 2, 1, PWChannelType.Voltage),
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(2, 2, PWChannelType.Current, 2, 2, PWChannelType.Voltage),
                        };
                        AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[block].Inputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, indexes);

                        // power input
                        block = 5;
                        indexes = new[]
                        {
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 1, PWChannelType.Current, 1, 1, PWChannelType.Voltage),
                        };
                        // The DC sink shares recorder 1 with the source, on channel 1. This keeps
                        // the layout to three recorders.
                        AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[block].Inputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, indexes);

                        // motor output
                        block = 2;
                        indexes = new[]
                        {
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.DigitalTorqueFrequency, 0, 0, PWChannelType.DigitalSpeedFrequency),
                        };
                        AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[block].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, indexes);

                        // generator input
                        block = 3;
                        indexes = new[]
                        {
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(2, 0, PWChannelType.DigitalTorqueFrequency, 2, 0, PWChannelType.DigitalSpeedFrequency),
                        };
                        // As in Mains_Load, the generator input is assigned last, after block 4
                        // has its setup.
                        AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[block].Inputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, indexes);
                        break;
                    }
                case PWTemplateType.Dual_Inverter_Parallel_Star:
                    {
                        // first inverter output
                        int block = 2;
                        Tuple<int, int, PWChannelType, int, int, PWChannelType>[] indexes = new[]
                        {
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.Current, 0, 0, PWChannelType.Voltage),
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 1, PWChannelType.Current, 0, 1, PWChannelType.Voltage),
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 2, PWChannelType.Current, 0, 2, PWChannelType.Voltage),
                        };
                        // The inverter is block 2 here because the two stacked power sources
                        // occupy blocks 0 and 1.
                        AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[block].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, indexes);

                        // second inverter output
                        indexes = new[]
                        {
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 0, PWChannelType.Current, 1, 0, PWChannelType.Voltage),
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 1, PWChannelType.Current, 1, 1, PWChannelType.Voltage),
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 2, PWChannelType.Current, 1, 2, PWChannelType.Voltage),
                        };
                        // The second inverter output is connector 1 of the same block and takes
                        // recorder 1.
                        AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[block].Outputs[1].MeasurementPoint.MeasurementMethod, powerWizardSetup, indexes);

                        // first power output
                        block = 0;
                        indexes = new[]
                        {
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(2, 0, PWChannelType.Current, 2, 0, PWChannelType.Voltage),
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(2, 1, PWChannelType.Current, 2, 1, PWChannelType.Voltage),
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(2, 2, PWChannelType.Current, 2, 2, PWChannelType.Voltage),
                        };
                        // The first source takes recorder 2 and the second recorder 3, each with
                        // three phases.
                        AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[block].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, indexes);

                        // second power output
                        block = 1;
                        indexes = new[]
                        {
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(3, 0, PWChannelType.Current, 3, 0, PWChannelType.Voltage),
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(3, 1, PWChannelType.Current, 3, 1, PWChannelType.Voltage),
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(3, 2, PWChannelType.Current, 3, 2, PWChannelType.Voltage),
                        };
                        // The second source is block 1, the stacked Powersource2.
                        AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[block].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, indexes);

                        // mechanical output
                        block = 3;
                        indexes = new[]
                        {
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.DigitalTorqueFrequency, 0, 0, PWChannelType.DigitalSpeedFrequency),
                        };
                        // The motor is block 3, after the two sources and the inverter.
                        AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[block].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, indexes);
                        break;
                    }
                case PWTemplateType.Dual_Inverter_Series_Star:
                    {
                        // first inverter output
                        int block = 2;
                        Tuple<int, int, PWChannelType, int, int, PWChannelType>[] indexes = new[]
                        {
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.Current, 0, 0, PWChannelType.Voltage),
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 1, PWChannelType.Current, 0, 1, PWChannelType.Voltage),
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 2, PWChannelType.Current, 0, 2, PWChannelType.Voltage),
                        };
                        AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[block].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, indexes);

                        // second inverter output
                        indexes = new[]
                        {
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 0, PWChannelType.Current, 1, 0, PWChannelType.Voltage),
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 1, PWChannelType.Current, 1, 1, PWChannelType.Voltage),
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 2, PWChannelType.Current, 1, 2, PWChannelType.Voltage),
                        };
                        // As in the parallel layout, the second inverter output is connector 1 of
                        // block 2 and takes recorder 1.
                        AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[block].Outputs[1].MeasurementPoint.MeasurementMethod, powerWizardSetup, indexes);

                        // first power output
                        block = 0;
                        indexes = new[]
                        {
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(2, 0, PWChannelType.Current, 2, 0, PWChannelType.Voltage),
                        };
                        // The DC sources of the series layout share recorder 2: channel 0 for the
                        // first source and channel 1 for the second.
                        AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[block].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, indexes);

                        // second power output
                        block = 1;
                        indexes = new[]
                        {
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(2, 1, PWChannelType.Current, 2, 1, PWChannelType.Voltage),
                        };
                        // This is the second DC source on recorder 2, channel 1.
                        AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[block].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, indexes);

                        // mechanical output
                        block = 3;
                        indexes = new[]
                        {
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.DigitalTorqueFrequency, 0, 0, PWChannelType.DigitalSpeedFrequency),
                        };
                        AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[block].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, indexes);
                        break;
                    }
                case PWTemplateType.Single_Inverter_Parallel_Star:
                    {
                        // first inverter output
                        int block = 1;
                        Tuple<int, int, PWChannelType, int, int, PWChannelType>[] indexes = new[]
                        {
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.Current, 0, 0, PWChannelType.Voltage),
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 1, PWChannelType.Current, 0, 1, PWChannelType.Voltage),
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 2, PWChannelType.Current, 0, 2, PWChannelType.Voltage),
                        };
                        // The inverter is block 1 here because only one power source precedes it.
                        AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[block].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, indexes);

                        // second inverter output
                        indexes = new[]
                        {
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 0, PWChannelType.Current, 1, 0, PWChannelType.Voltage),
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 1, PWChannelType.Current, 1, 1, PWChannelType.Voltage),
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 2, PWChannelType.Current, 1, 2, PWChannelType.Voltage),
                        };
                        // Connector 1 of the same block takes recorder 1 for the second output.
                        AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[block].Outputs[1].MeasurementPoint.MeasurementMethod, powerWizardSetup, indexes);

                        // power output
                        block = 0;
                        indexes = new[]
                        {
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(2, 0, PWChannelType.Current, 2, 0, PWChannelType.Voltage),
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(2, 1, PWChannelType.Current, 2, 1, PWChannelType.Voltage),
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(2, 2, PWChannelType.Current, 2, 2, PWChannelType.Voltage),
                        };
                        // The single three-phase source takes recorder 2.
                        AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[block].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, indexes);

                        // mechanical output
                        block = 2;
                        indexes = new[]
                        {
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.DigitalTorqueFrequency, 0, 0, PWChannelType.DigitalSpeedFrequency),
                        };
                        AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[block].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, indexes);
                        break;
                    }
                case PWTemplateType.eAxle:
                    {
                        // power output
                        int block = 0;
                        Tuple<int, int, PWChannelType, int, int, PWChannelType>[] indexes = new[]
                        {
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.Current, 0, 0, PWChannelType.Voltage),
                        };
                        // eAxle has no inverter block, so block 0 is the DC source and block 1 the
                        // eAxle.
                        AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[block].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, indexes);

                        // mechanical output
                        block = 1;
                        indexes = new[]
                        {
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.DigitalTorqueFrequency, 0, 0, PWChannelType.DigitalSpeedFrequency),
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 1, PWChannelType.DigitalTorqueFrequency, 0, 1, PWChannelType.DigitalSpeedFrequency),
                        };
                        // Two torque/speed tuples on channels 0 and 1 of recorder 0 fill phases 1
                        // and 2 of the eAxle method.
                        AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[block].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, indexes);
                        break;
                    }
                case PWTemplateType.dual_eAxle_Common_DC_Mains:
                    {
                        // power output
                        int block = 0;
                        Tuple<int, int, PWChannelType, int, int, PWChannelType>[] indexes = new[]
                        {
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.Current, 0, 0, PWChannelType.Voltage),
                        };
                        // The DC source takes recorder 0 channel 0. Each eAxle's DC input takes a
                        // later channel on the same recorder.
                        AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[block].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, indexes);

                        // first eAxle input
                        block = 1;
                        indexes = new[]
                        {
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 1, PWChannelType.Current, 0, 1, PWChannelType.Voltage),
                        };
                        // Block 1 is read twice, first on its DC input here and then on its eAxle
                        // output below.
                        AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[block].Inputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, indexes);

                        // second eAxle input
                        block = 2;
                        indexes = new[]
                        {
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 2, PWChannelType.Current, 0, 2, PWChannelType.Voltage),
                        };
                        // The second eAxle's DC input takes recorder 0 channel 2.
                        AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[block].Inputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, indexes);

                        // first eAxle output
                        block = 1;
                        indexes = new[]
                        {
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.DigitalTorqueFrequency, 0, 0, PWChannelType.DigitalSpeedFrequency),
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 1, PWChannelType.DigitalTorqueFrequency, 0, 1, PWChannelType.DigitalSpeedFrequency),
                        };
                        // The first eAxle's mechanical channels are on recorder 0.
                        AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[block].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, indexes);

                        // second eAxle output
                        block = 2;
                        indexes = new[]
                        {
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 0, PWChannelType.DigitalTorqueFrequency, 1, 0, PWChannelType.DigitalSpeedFrequency),
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 1, PWChannelType.DigitalTorqueFrequency, 1, 1, PWChannelType.DigitalSpeedFrequency),
                        };
                        // The second eAxle's mechanical channels move to recorder 1.
                        AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[block].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, indexes);
                        break;
                    }
                case PWTemplateType.dual_eDetector_Common_DC_Mains:
                    {
                        // first power output
                        int block = 0;
                        Tuple<int, int, PWChannelType, int, int, PWChannelType>[] indexes = new[]
                        {
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.Current, 0, 0, PWChannelType.Voltage),
                        };
                        // The two DC sources occupy blocks 0 and 1 and share recorder 0.
                        AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[block].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, indexes);

                        // second power output
                        block = 1;
                        indexes = new[]
                        {
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 1, PWChannelType.Current, 0, 1, PWChannelType.Voltage),
                        };
                        AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[block].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, indexes);

                        // first eAxle output
                        block = 2;
                        indexes = new[]
                        {
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.DigitalTorqueFrequency, 0, 0, PWChannelType.DigitalSpeedFrequency),
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 1, PWChannelType.DigitalTorqueFrequency, 0, 1, PWChannelType.DigitalSpeedFrequency),
                        };
                        // The eAxles are blocks 2 and 3, on recorders 0 and 1 for their
                        // torque/speed pairs.
                        AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[block].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, indexes);

                        // second eAxle output
                        block = 3;
                        indexes = new[]
                        {
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 0, PWChannelType.DigitalTorqueFrequency, 1, 0, PWChannelType.DigitalSpeedFrequency),
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 1, PWChannelType.DigitalTorqueFrequency, 1, 1, PWChannelType.DigitalSpeedFrequency),
                        };
                        AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[block].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, indexes);
                        break;
                    }
                case PWTemplateType.eSource_eDetector:
                    {
                        // inverter output
                        int block = 1;
                        Tuple<int, int, PWChannelType, int, int, PWChannelType>[] indexes = new[]
                        {
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.Current, 0, 0, PWChannelType.Voltage),
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 1, PWChannelType.Current, 0, 1, PWChannelType.Voltage),
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 2, PWChannelType.Current, 0, 2, PWChannelType.Voltage),
                        };
                        // The inverter is block 1 because the DC source precedes it as block 0.
                        AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[block].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, indexes);

                        // power output
                        block = 0;
                        indexes = new[]
                        {
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 0, PWChannelType.Current, 1, 0, PWChannelType.Voltage),
                        };
                        // The DC source asks for recorder 1, so the inverter keeps recorder 0 to
                        // itself.
                        AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[block].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, indexes);

                        // eAxle output
                        block = 2;
                        indexes = new[]
                        {
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.DigitalTorqueFrequency, 0, 0, PWChannelType.DigitalSpeedFrequency),
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 1, PWChannelType.DigitalTorqueFrequency, 0, 1, PWChannelType.DigitalSpeedFrequency),
                        };
                        AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[block].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, indexes);
                        break;
                    }
                case PWTemplateType.eSource_eDetector_AC_Mains:
                    {
                        // inverter output
                        int block = 0;
                        Tuple<int, int, PWChannelType, int, int, PWChannelType>[] indexes = new[]
                        {
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.Current, 0, 0, PWChannelType.Voltage),
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 1, PWChannelType.Current, 0, 1, PWChannelType.Voltage),
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 2, PWChannelType.Current, 0, 2, PWChannelType.Voltage),
                        };
                        // This template has no power source block, so the inverter is block 0.
                        AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[block].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, indexes);

                        // eAxle output
                        block = 1;
                        indexes = new[]
                        {
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.DigitalTorqueFrequency, 0, 0, PWChannelType.DigitalSpeedFrequency),
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 1, PWChannelType.DigitalTorqueFrequency, 0, 1, PWChannelType.DigitalSpeedFrequency),
                        };
                        // The eAxle is block 1 and uses recorder 0 channels 0 and 1 for torque and
                        // speed.
                        AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[block].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, indexes);
                        break;
                    }
                case PWTemplateType.eSource_eDetector_DualInverter:
                    {
                        // first inverter output
                        int block = 0;
                        Tuple<int, int, PWChannelType, int, int, PWChannelType>[] indexes = new[]
                        {
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.Current, 0, 0, PWChannelType.Voltage),
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 1, PWChannelType.Current, 0, 1, PWChannelType.Voltage),
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 2, PWChannelType.Current, 0, 2, PWChannelType.Voltage),
                        };
                        AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[block].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, indexes);

                        // second inverter output
                        block = 1;
                        indexes = new[]
                        {
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 0, PWChannelType.Current, 1, 0, PWChannelType.Voltage),
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 1, PWChannelType.Current, 1, 1, PWChannelType.Voltage),
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 2, PWChannelType.Current, 1, 2, PWChannelType.Voltage),
                        };
                        // The second inverter is a separate block, so this reads Outputs[0] of
                        // block 1. The dual-inverter templates above use Outputs[1] of a single
                        // block instead.
                        AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[block].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, indexes);

                        // first eAxle output
                        block = 2;
                        indexes = new[]
                        {
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.DigitalTorqueFrequency, 0, 0, PWChannelType.DigitalSpeedFrequency),
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 1, PWChannelType.DigitalTorqueFrequency, 0, 1, PWChannelType.DigitalSpeedFrequency),
                        };
                        // The eAxles are blocks 2 and 3, on recorders 0 and 1.
                        AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[block].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, indexes);

                        // second eAxle output
                        block = 3;
                        indexes = new[]
                        {
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 0, PWChannelType.DigitalTorqueFrequency, 1, 0, PWChannelType.DigitalSpeedFrequency),
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 1, PWChannelType.DigitalTorqueFrequency, 1, 1, PWChannelType.DigitalSpeedFrequency),
                        };
                        AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[block].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, indexes);
                        break;
                    }
                // For e_MachineWith_2_eAxles, block 0 is created without a measurement method. A
                // null method makes AssignPreferredChannelSetup return at once.
                case PWTemplateType.e_MachineWith_2_eAxles:
                case PWTemplateType.Load_AC1Phase:
                    {
                        // power output
                        int block = 0;
                        Tuple<int, int, PWChannelType, int, int, PWChannelType>[] indexes = new[]
                        {
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.Current, 0, 0, PWChannelType.Voltage),
                        };
                        // One tuple on recorder 0 channel 0 serves Load_AC1Phase's single-phase
                        // source.
                        AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[block].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, indexes);
                        break;
                    }
                case PWTemplateType.Mains_AC1Phase_AC3Phase:
                    {
                        // power output
                        int block = 0;
                        Tuple<int, int, PWChannelType, int, int, PWChannelType>[] indexes = new[]
                        {
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.Current, 0, 0, PWChannelType.Voltage),
                        };
                        // The single-phase Mains source takes recorder 0.
                        AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[block].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, indexes);

                        // transformer output
                        block = 1;
                        indexes = new[]
                        {
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 0, PWChannelType.Current, 1, 0, PWChannelType.Voltage),
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 1, PWChannelType.Current, 1, 1, PWChannelType.Voltage),
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 2, PWChannelType.Current, 1, 2, PWChannelType.Voltage),
                        };
                        // The transformer's three phases take recorder 1.
                        AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[block].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, indexes);
                        break;
                    }
                case PWTemplateType.Load_DC:
                    {
                        // power output
                        int block = 0;
                        Tuple<int, int, PWChannelType, int, int, PWChannelType>[] indexes = new[]
                        {
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.Current, 0, 0, PWChannelType.Voltage),
                        };
                        // The DC source takes recorder 0 channel 0.
                        AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[block].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, indexes);

                        // mains input
                        block = 2;
                        indexes = new[]
                        {
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 1, PWChannelType.Current, 0, 1, PWChannelType.Voltage),
                        };
                        // Load_DC's final block is measured on its input. Block 2 Inputs[0] gets
                        // recorder 0 channel 1.
                        AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[block].Inputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, indexes);
                        break;
                    }
                case PWTemplateType.Load_Star:
                case PWTemplateType.Mains_Load_AC1Phase_AC3Phase:
                    {
                        // power output
                        int block = 0;
                        Tuple<int, int, PWChannelType, int, int, PWChannelType>[] indexes = new[]
                        {
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.Current, 0, 0, PWChannelType.Voltage),
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 1, PWChannelType.Current, 0, 1, PWChannelType.Voltage),
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 2, PWChannelType.Current, 0, 2, PWChannelType.Voltage),
                        };
                        // Only the three-phase source of these two templates is measured, on
                        // recorder 0 channels 0 to 2.
                        AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[block].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, indexes);
                        break;
                    }
                case PWTemplateType.Load_Delta:
                    {
                        // power output
                        int block = 0;
                        Tuple<int, int, PWChannelType, int, int, PWChannelType>[] indexes = new[]
                        {
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.Current, 0, 0, PWChannelType.Voltage),
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 1, PWChannelType.Current, 0, 1, PWChannelType.Voltage),
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 2, PWChannelType.Current, 0, 2, PWChannelType.Voltage),
                        };
                        // The Mains source takes recorder 0.
                        AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[block].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, indexes);

                        // transformer output
                        block = 1;
                        indexes = new[]
                        {
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 0, PWChannelType.Current, 1, 0, PWChannelType.Voltage),
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 1, PWChannelType.Current, 1, 1, PWChannelType.Voltage),
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 2, PWChannelType.Current, 1, 2, PWChannelType.Voltage),
                        };
                        // The transformer takes recorder 1.
                        AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[block].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, indexes);
                        break;
                    }
                case PWTemplateType.eSource_eDetector_eMotor:
                    {
                        // generator output
                        int block = 0;
                        Tuple<int, int, PWChannelType, int, int, PWChannelType>[] indexes = new[]
                        {
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.Current, 0, 0, PWChannelType.Voltage),
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 1, PWChannelType.Current, 0, 1, PWChannelType.Voltage),
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 2, PWChannelType.Current, 0, 2, PWChannelType.Voltage),
                        };
                        // Both calls in this case target block 0: its output gets current/voltage
                        // here, and its input gets torque/speed below.
                        AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[block].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, indexes);

                        // generator mechanical input
                        block = 0;
                        indexes = new[]
                        {
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.DigitalTorqueFrequency, 0, 0, PWChannelType.DigitalSpeedFrequency),
                        };
                        // Torque/speed also ask for recorder 0 index 0, but they are counted
                        // against the timer/counter channels.
                        AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[block].Inputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, indexes);
                        break;
                    }
                case PWTemplateType.eSource_eDetector_eGenerator:
                    {
                        // generator output
                        int block = 0;
                        Tuple<int, int, PWChannelType, int, int, PWChannelType>[] indexes = new[]
                        {
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.Current, 0, 0, PWChannelType.Voltage),
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 1, PWChannelType.Current, 0, 1, PWChannelType.Voltage),
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 2, PWChannelType.Current, 0, 2, PWChannelType.Voltage),
                        };
                        // The generator's three-phase output takes recorder 0.
                        AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[block].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, indexes);

                        // transformer output
                        block = 1;
                        indexes = new[]
                        {
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 0, PWChannelType.Current, 1, 0, PWChannelType.Voltage),
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 1, PWChannelType.Current, 1, 1, PWChannelType.Voltage),
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(1, 2, PWChannelType.Current, 1, 2, PWChannelType.Voltage),
                        };
                        AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[block].Outputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, indexes);

                        // generator mechanical input
                        block = 0;
                        indexes = new[]
                        {
                            new Tuple<int, int, PWChannelType, int, int, PWChannelType>(0, 0, PWChannelType.DigitalTorqueFrequency, 0, 0, PWChannelType.DigitalSpeedFrequency),
                        };
                        // The generator's mechanical input is assigned last, after both electrical
                        // outputs.
                        AssignPreferredChannelSetup(powerWizardSetup?.Diagram.Blocks[block].Inputs[0].MeasurementPoint.MeasurementMethod, powerWizardSetup, indexes);
                        break;
                    }
            }
        }

        /// <summary>
        /// This is the first pass of AssignPreferredChannelSetup. It applies the first candidate
        /// whose channels all support simultaneous sampling and lie on recorders at or below
        /// slotIndex. In diagrams with more than four blocks, its digital torque channels must also
        /// share block 4's channel group. It returns false for a null method, for an empty or null
        /// candidate list, or when no candidate passes.
        /// </summary>
        private static bool AssignChannelsFromPreviousSlots(IPWMeasurementMethod method, IPWSetup powerWizardSetup, int slotIndex)
        {
            if (method == null)
            {
                return false;
            }

            // The candidates come from the method itself, so which setups are even considered is
            // decided outside this helper.
            IReadOnlyList<IPWConfigSetupInfo> possibleConfigSetups = method.PossibleConfigSetups;
            if (possibleConfigSetups != null && possibleConfigSetups.Count > 0)
            {
                foreach (IPWConfigSetupInfo possibleConfigSetup in possibleConfigSetups)
                {
                    bool possible = true;
                    // Channels are checked in the candidate's order, and the first failing check
                    // ends that candidate. A candidate with no channels passes.
                    foreach (IPWChannel channel in possibleConfigSetup.Channels)
                    {
                        // Every channel of a candidate setup must support simultaneous sampling,
                        // otherwise the whole setup is rejected.
                        if (!channel.SupportsCapability(PWCapsBool.CanSimultaneousSampling, true))
                        {
                            possible = false;
                            break;
                        }

                        // This pass accepts only setups whose channels all lie on recorders at or
                        // below the preferred slot.
                        if (channel.ChannelGroup.RecorderIndex > slotIndex)
                        {
                            possible = false;
                            break;
                        }

                        if (channel is IPWDigitalTorqueChannel)
                        {
                            ObservableCollection<IPWBlock> blocks = powerWizardSetup?.Diagram?.Blocks;
                            // Only Mains_Load and Mains_Load_Delta build more than four blocks,
                            // six each, so the digital torque check applies only to them.
                            if (blocks != null && blocks.Count > 4)
                            {
                                // For a digital torque channel, a diagram with more than four
                                // blocks ties it to block 4. The candidate is accepted only if it
                                // shares the channel group of the first channel already configured
                                // on block 4's input. In the Mains_Load templates block 4 is the
                                // brake inverter. A null anywhere on that path skips the check.
                                IPWChannel mpChannel = blocks[4].Inputs[0].MeasurementPoint?.MeasurementMethod?.ConfigSetup?.ConfigSetupInfo?.Channels[0];
                                // A null mpChannel lets the candidate channel pass this check, for
                                // example when block 4 has no config setup yet.
                                if (mpChannel != null && mpChannel.ChannelGroup != channel.ChannelGroup)
                                {
                                    possible = false;
                                    break;
                                }
                            }
                        }
                    }

                    if (possible)
                    {
                        // The first candidate that passes every check is applied, so the order of
                        // PossibleConfigSetups decides which one wins.
                        method?.CreateConfigSetup(possibleConfigSetup);

                        // Returning here skips both the exact-match pass and the next-slot pass in
                        // AssignPreferredChannelSetup.
                        return true;
                    }
                }
            }

            // False sends AssignPreferredChannelSetup on to the exact-match pass.
            return false;
        }

        /// <summary>
        /// This is the third pass. It accepts the first candidate whose channels all sample
        /// simultaneously and lie on recorders at or above slotIndex, and it returns false in the
        /// same cases as the previous-slot pass.
        /// </summary>
        private static bool AssignChannelsFromNextSlots(IPWMeasurementMethod method, IPWSetup powerWizardSetup, int slotIndex)
        {
            if (method == null)
            {
                return false;
            }

            IReadOnlyList<IPWConfigSetupInfo> possibleConfigSetups = method.PossibleConfigSetups;
            if (possibleConfigSetups != null && possibleConfigSetups.Count > 0)
            {
                foreach (IPWConfigSetupInfo possibleConfigSetup in possibleConfigSetups)
                {
                    bool possible = true;
                    foreach (IPWChannel channel in possibleConfigSetup.Channels)
                    {
                        // The capability test is the same as in the previous-slot pass.
                        if (!channel.SupportsCapability(PWCapsBool.CanSimultaneousSampling, true))
                        {
                            possible = false;
                            break;
                        }

                        // This mirrors the previous-slot pass: every channel must lie on a
                        // recorder at or above the preferred slot. This pass has no check tying
                        // digital torque to block 4.
                        if (channel.ChannelGroup.RecorderIndex < slotIndex)
                        {
                            possible = false;
                            break;
                        }
                    }

                    // The first passing candidate is applied, so the order of PossibleConfigSetups
                    // decides here as well.
                    if (possible)
                    {
                        method?.CreateConfigSetup(possibleConfigSetup);

                        return true;
                    }
                }
            }

            // False leads AssignPreferredChannelSetup to the forced assignment.
            return false;
        }

        /// <summary>
        /// This returns false only for a null method. The tuple table gives one row per phase, in
        /// phase order, and is used by the exact-match pass and the forced pass.
        /// </summary>
        private static bool AssignPreferredChannelSetup(IPWMeasurementMethod method, IPWSetup powerWizardSetup, Tuple<int, int, PWChannelType, int, int, PWChannelType>[] channelIndexes)
        {
            if (method == null)
            {
                return false;
            }

            // The lowest recorder index across both channels of every tuple is the reference slot
            // for the previous-slot and next-slot passes. For tuples (1,0,…,1,0,…) and
            // (2,0,…,2,0,…) it is 1.
            int lowestSlotIndex = GetLowestRecorderIndex(channelIndexes);
            // The order of attempts is: a setup entirely on recorders at or below the preferred
            // slot, then an exact match of the preferred channels, then a setup entirely on
            // recorders at or above the slot, and finally a forced assignment.
            if (AssignChannelsFromPreviousSlots(method, powerWizardSetup, lowestSlotIndex))
            {
                return true;
            }

            // The exact-match pass runs only when the previous-slot pass found nothing.
            IReadOnlyList<IPWConfigSetupInfo> possibleConfigSetups = method.PossibleConfigSetups;
            if (possibleConfigSetups != null && possibleConfigSetups.Count > 0)
            {
                foreach (IPWConfigSetupInfo possibleConfigSetup in possibleConfigSetups)
                {
                    // Phase counts from 1. The n-th tuple must match the n-th allocated channel of
                    // each of its two types.
                    int phase = 1;
                    bool possible = true;
                    foreach (Tuple<int, int, PWChannelType, int, int, PWChannelType> index in channelIndexes)
                    {
                        int recorderIndex = index.Item1;
                        int channelIndex = index.Item2;
                        PWChannelType channelType = index.Item3;
                        int recorderIndex2 = index.Item4;
                        int channelIndex2 = index.Item5;
                        PWChannelType channelType2 = index.Item6;

                        // GetChannel skips channels that are in use. A preferred channel already
                        // taken resolves to the next free index of its type, or to null, and the
                        // candidate is compared with that result.
                        IPWChannel channel = GetChannel(powerWizardSetup, recorderIndex, channelIndex, channelType);
                        // A null from GetChannel matches only a null entry in the candidate's
                        // list, so in practice a missing channel rejects the candidate.
                        IPWChannel channel2 = GetChannel(powerWizardSetup, recorderIndex2, channelIndex2, channelType2);

                        IReadOnlyList<IPWChannel> allocatedChannels = possibleConfigSetup.GetChannels(channelType);
                        // A candidate is an exact match only if, for every phase, its channel of
                        // the first type is the channel the tuple names. A setup with fewer
                        // channels of that type than phases is rejected.
                        if (allocatedChannels.Count < phase || allocatedChannels[phase - 1] != channel)
                        {
                            possible = false;
                            break;
                        }
                        allocatedChannels = possibleConfigSetup.GetChannels(channelType2);
                        // The second channel of the tuple, usually voltage or speed, must match in
                        // the same way and at the same phase.
                        if (allocatedChannels.Count < phase || allocatedChannels[phase - 1] != channel2)
                        {
                            possible = false;
                            break;
                        }
                        phase++;
                    }

                    // The first exact match is applied, and later candidates are not examined.
                    if (possible)
                    {
                        method?.CreateConfigSetup(possibleConfigSetup);

                        return true;
                    }
                }
            }

            // use next ones
            if (AssignChannelsFromNextSlots(method, powerWizardSetup, lowestSlotIndex))
            {
                return true;
            }

            // allocate the first one forcedly..
            IPWConfigSetupInfo setupInfo = method?.ConfigSetup?.ConfigSetupInfo;
            if (channelIndexes != null)
            {
                // Phase numbering starts again at 1 and follows the tuple order, as in the
                // exact-match pass.
                int phase = 1;
                foreach (Tuple<int, int, PWChannelType, int, int, PWChannelType> index in channelIndexes)
                {
                    int recorderIndex = index.Item1;
                    int channelIndex = index.Item2;
                    PWChannelType channelType = index.Item3;
                    int recorderIndex2 = index.Item4;
                    int channelIndex2 = index.Item5;
                    PWChannelType channelType2 = index.Item6;

                    // Results of the individual assignments are ignored, so a missing channel
                    // leaves that phase as it was.
                    AssignChannel(powerWizardSetup, setupInfo, recorderIndex, channelIndex, channelType, phase);
                    // The second channel of each tuple goes into the same phase slot as the first.
                    AssignChannel(powerWizardSetup, setupInfo, recorderIndex2, channelIndex2, channelType2, phase);
                    phase++;
                }
            }

            // Harmonic channels are initialised only after a forced assignment. The earlier
            // returns skip this call.
            method?.InitializeHarmonicChannels();
            // Returns true whenever the method is not null, even if the forced assignment set
            // nothing.
            return true;
        }

        /// <summary>
        /// The result is the slot used by the previous-slot and next-slot passes.
        /// </summary>
        private static int GetLowestRecorderIndex(Tuple<int, int, PWChannelType, int, int, PWChannelType>[] channelIndexes)
        {
            // A null or empty table gives slot 0.
            if (channelIndexes == null || channelIndexes.Length == 0)
            {
                return 0;
            }

            // Starts at int.MaxValue so that the first tuple always lowers it.
            int lowest = int.MaxValue;
            foreach (Tuple<int, int, PWChannelType, int, int, PWChannelType> comb in channelIndexes)
            {
                // Both recorder fields count, because the two channels of a tuple may sit on
                // different recorders, as with analog torque on recorder 2 and speed on recorder
                // 0.
                lowest = Math.Min(lowest, comb.Item1);
                lowest = Math.Min(lowest, comb.Item4);
            }

            // Example: Mains_Delta_Arron's mechanical tuple (2, 0, AnalogTorque, 0, 0, Speed)
            // gives min(2, 0) = 0.
            return lowest;
        }

        /// <summary>
        /// This dispatches by channel type to the matching Assign helper. Each helper returns false
        /// for a null info or when GetChannel finds nothing.
        /// </summary>
        private static bool AssignChannel(IPWSetup powerWizardSetup, IPWConfigSetupInfo setupInfo, int recorderIndex, int channelIndex, PWChannelType channelType, int phase)
        {
            switch (channelType)
            {
                case PWChannelType.Voltage:
                    return AssignVoltageChannel(powerWizardSetup, setupInfo, recorderIndex, channelIndex, phase);

                case PWChannelType.Current:
                    return AssignCurrentChannel(powerWizardSetup, setupInfo, recorderIndex, channelIndex, phase);

                case PWChannelType.DigitalSpeedFrequency:
                    return AssignDigitalSpeedChannel(powerWizardSetup, setupInfo, recorderIndex, channelIndex, phase);

                case PWChannelType.DigitalTorqueFrequency:
                    return AssignDigitalTorqueChannel(powerWizardSetup, setupInfo, recorderIndex, channelIndex, phase);

                case PWChannelType.AnalogTorqueVoltage:
                    return AssignAnalogTorqueChannel(powerWizardSetup, setupInfo, recorderIndex, channelIndex, phase);
            }

            // Any channel type without a case here assigns nothing and reports false.
            return false;
        }

        /// <summary>
        /// The exact-match pass uses this to resolve each tuple entry to a channel object for
        /// comparison.
        /// </summary>
        private static IPWChannel GetChannel(IPWSetup powerWizardSetup, int recorderIndex, int channelIndex, PWChannelType channelType)
        {
            switch (channelType)
            {
                case PWChannelType.Voltage:
                    return GetVoltageChannel(powerWizardSetup, recorderIndex, channelIndex);

                case PWChannelType.Current:
                    return GetCurrentChannel(powerWizardSetup, recorderIndex, channelIndex);

                case PWChannelType.DigitalSpeedFrequency:
                    return GetDigitalSpeedChannel(powerWizardSetup, recorderIndex, channelIndex);

                case PWChannelType.DigitalTorqueFrequency:
                    return GetDigitalTorqueChannel(powerWizardSetup, recorderIndex, channelIndex);

                case PWChannelType.AnalogTorqueVoltage:
                    return GetAnalogTorqueChannel(powerWizardSetup, recorderIndex, channelIndex);
            }

            // Any channel type without a case here yields no channel.
            return null;
        }

        /// <summary>
        /// This sets a current channel into the given phase slot. A null info or a missing channel
        /// returns false and leaves the slot unchanged.
        /// </summary>
        private static bool AssignCurrentChannel(IPWSetup powerWizardSetup, IPWConfigSetupInfo info, int recorderIndex, int channelIndex, int phase)
        {
            if (info == null)
            {
                return false;
            }

            IPWCurrentChannel currentChannel = GetCurrentChannel(powerWizardSetup, recorderIndex, channelIndex);
            // A null here means the requested index and all later free indices on that recorder
            // were used up or absent.
            if (currentChannel == null)
            {
                return false;
            }

            // The phase is 1-based and selects which slot of the setup receives the channel.
            info.SetChannel(currentChannel, phase);

            return true;
        }

        /// <summary>
        /// This is a thin typed wrapper that lets the current lookup go through the shared generic
        /// search.
        /// </summary>
        private static IPWCurrentChannel GetCurrentChannel(IPWSetup powerWizardSetup, int recorderIndex, int channelIndex)
        {
            return GetChannel<IPWCurrentChannel>(powerWizardSetup, recorderIndex, channelIndex);
        }

        /// <summary>
        /// This follows the same pattern as the current case. The channel index is shifted inside
        /// GetChannel&lt;T&gt; for most recorder types.
        /// </summary>
        private static bool AssignVoltageChannel(IPWSetup powerWizardSetup, IPWConfigSetupInfo info, int recorderIndex, int channelIndex, int phase)
        {
            if (info == null)
            {
                return false;
            }

            IPWVoltageChannel voltChannel = GetVoltageChannel(powerWizardSetup, recorderIndex, channelIndex);
            if (voltChannel == null)
            {
                return false;
            }

            info.SetChannel(voltChannel, phase);

            return true;
        }

        private static IPWVoltageChannel GetVoltageChannel(IPWSetup powerWizardSetup, int recorderIndex, int channelIndex)
        {
            return GetChannel<IPWVoltageChannel>(powerWizardSetup, recorderIndex, channelIndex);
        }

        /// <summary>
        /// Digital speed indices are bounded by the timer/counter count in GetChannel&lt;T&gt;.
        /// </summary>
        private static bool AssignDigitalSpeedChannel(IPWSetup powerWizardSetup, IPWConfigSetupInfo info, int recorderIndex, int channelIndex, int phase)
        {
            if (info == null)
            {
                return false;
            }

            IPWDigitalSpeedChannel digSpeedChannel = GetDigitalSpeedChannel(powerWizardSetup, recorderIndex, channelIndex);
            if (digSpeedChannel == null)
            {
                return false;
            }

            info.SetChannel(digSpeedChannel, phase);

            return true;
        }

        private static IPWDigitalSpeedChannel GetDigitalSpeedChannel(IPWSetup powerWizardSetup, int recorderIndex, int channelIndex)
        {
            return GetChannel<IPWDigitalSpeedChannel>(powerWizardSetup, recorderIndex, channelIndex);
        }

        /// <summary>
        /// Digital torque follows the same timer/counter bound as digital speed.
        /// </summary>
        private static bool AssignDigitalTorqueChannel(IPWSetup powerWizardSetup, IPWConfigSetupInfo info, int recorderIndex, int channelIndex, int phase)
        {
            if (info == null)
            {
                return false;
            }

            IPWDigitalTorqueChannel digTorqueChannel = GetDigitalTorqueChannel(powerWizardSetup, recorderIndex, channelIndex);
            if (digTorqueChannel == null)
            {
                return false;
            }

            info.SetChannel(digTorqueChannel, phase);

            return true;
        }

        private static IPWDigitalTorqueChannel GetDigitalTorqueChannel(IPWSetup powerWizardSetup, int recorderIndex, int channelIndex)
        {
            return GetChannel<IPWDigitalTorqueChannel>(powerWizardSetup, recorderIndex, channelIndex);
        }

        /// <summary>
        /// Analog torque is looked up by walking recorders, so the phase slot may receive a channel
        /// from a lower recorder than requested.
        /// </summary>
        private static bool AssignAnalogTorqueChannel(IPWSetup powerWizardSetup, IPWConfigSetupInfo info, int recorderIndex, int channelIndex, int phase)
        {
            if (info == null)
            {
                return false;
            }

            IPWAnalogTorqueChannel analogTorqueChannel = GetAnalogTorqueChannel(powerWizardSetup, recorderIndex, channelIndex);
            if (analogTorqueChannel == null)
            {
                return false;
            }

            info.SetChannel(analogTorqueChannel, phase);

            return true;
        }

        /// <summary>
        /// This is the only typed wrapper that triggers the recorder walk in GetChannel&lt;T&gt;.
        /// </summary>
        private static IPWAnalogTorqueChannel GetAnalogTorqueChannel(IPWSetup powerWizardSetup, int recorderIndex, int channelIndex)
        {
            return GetChannel<IPWAnalogTorqueChannel>(powerWizardSetup, recorderIndex, channelIndex);
        }

        /// <summary>
        /// This resolves a recorder index and a channel index to a free channel of type T. An
        /// in-use channel moves the search to the next index, and any out-of-range or missing case
        /// yields default.
        /// </summary>
        private static T GetChannel<T>(IPWSetup powerWizardSetup, int recorderIndex, int channelIndex)
        {
            // Without a hardware manager or its channel list there is nothing to look up, so
            // default, null for these interface types, is returned.
            if (powerWizardSetup == null || powerWizardSetup.PowerWizardHardwareManager?.Channels == null)
            {
                // default is null here because T is always one of the channel interfaces passed by
                // the typed wrappers.
                return default;
            }

            // A recorder index is the position of a recorder name among the distinct names, in the
            // order the hardware manager lists its channels. Every index in the tables passed to
            // AssignPreferredChannelSetup is read against this order.
            string[] recorders = powerWizardSetup.PowerWizardHardwareManager.Channels.Select(c => c.ChannelGroup.RecorderName)?.Distinct().ToArray();
            if (recorders == null || recorders.Length == 0)
            {
                return default;
            }

            // Only analog torque gets the recorder walk. All other types go straight to the
            // indexed lookup below.
            if (typeof(T) == typeof(IPWAnalogTorqueChannel))
            {
                ////////////////////////////////////////////////////////////////////
                // the recordIndex could be out of Analog Torque range
                // so we have to iterate all recorders, 
                // look for the first recorder that exposes analog torque channels
                ////////////////////////////////////////////////////////////////////
                int currentAnalogTorqueRecorder = 0;

                // Analog torque ignores the requested channel index. It walks recorders 0 up to
                // recorderIndex and returns the first free analog torque channel on an EC210_C204
                // recorder. A recorder in that range that exposes no channel of type T ends the
                // search with default, and later recorders are not tried.
                while (currentAnalogTorqueRecorder <= recorderIndex)
                {
                    // Stops the walk once the recorder index runs past the known recorders.
                    if (currentAnalogTorqueRecorder > recorders.Length - 1)
                    {
                        break;
                    }

                    // The array holds only channels of type T on the current recorder, in the
                    // hardware manager's order.
                    IPWChannel[] channels = powerWizardSetup.PowerWizardHardwareManager.Channels.Where(c => c is T && c.ChannelGroup.RecorderName == recorders[currentAnalogTorqueRecorder]).ToArray();
                    if (channels == null || channels.Length == 0)
                    {
                        // A recorder in range that exposes no channel of type T returns default
                        // here rather than moving on to the next recorder.
                        return default;
                    }

                    //  check if the firstChnl.ChannelGroup == Analog torque capable recorder
                    ILO.Engine.CtrlRecorder ctrlRecorder = channels[0].ChannelGroup as ILO.Engine.CtrlRecorder;
                    // Only a CtrlRecorder channel group carries a part number, so any other group
                    // type ends the search with default.
                    if (ctrlRecorder == null)
                    {
                        return default;
                    }

                    // Only EC210_C204 recorders are searched for a free analog torque channel. Any
                    // other CtrlRecorder type is passed over, and the walk moves to the next
                    // recorder.
                    if (ctrlRecorder.RecorderPartNumberEnum == ILO.Engine.CtrlRecorderPartNumberType.EC210_C204)
                    {
                        //  enum all channels of type T and take the first channel that is NOT -IN USE-
                        for (int i = 0; i < channels.Length; i++)
                        {
                            if (channels[i] is IPWAnalogTorqueChannel && channels[i].InUse == false)
                            {
                                // Example: with recorderIndex 2 the walk tries recorders 0, 1 and
                                // 2 in turn and returns the first free channel it meets.
                                return (T)channels[i];
                            }
                        }
                    }

                    // The walk stops after recorderIndex, so recorders above the requested one are
                    // never tried.
                    currentAnalogTorqueRecorder++;
                }
            }

            // When the analog torque walk finds nothing free, it falls through to the plain index
            // lookup on the requested recorder.
            if (recorderIndex > recorders.Length - 1)
            {
                return default;
            }

            // The recorder name selects which channels belong to the requested slot.
            string reqRecorder = recorders[recorderIndex];

            // The channel index, after any voltage shift, is an index into this array of type T
            // channels on one recorder.
            IPWChannel[] channelArray = powerWizardSetup.PowerWizardHardwareManager.Channels.Where(c => c is T && c.ChannelGroup.RecorderName == reqRecorder).ToArray();
            if (channelArray == null || channelArray.Length == 0)
            {
                return default;
            }

            // The part number and channel counts come from the group of the first matching
            // channel.
            ILO.Engine.CtrlRecorder tempRecorder = channelArray[0].ChannelGroup as ILO.Engine.CtrlRecorder;
            if (tempRecorder == null)
            {
                return default;
            }

            ILO.Engine.CtrlRecorderPartNumberType recorderType = tempRecorder.RecorderPartNumberEnum;

            // The upper bound is the recorder's full channel count. For digital speed and torque
            // it is the timer/counter count instead, because those channels are counted
            // separately.
            int max = tempRecorder.Channels.Count;
            if (typeof(T) == typeof(IPWDigitalTorqueChannel) || typeof(T) == typeof(IPWDigitalSpeedChannel))
            {
                // For digital speed and torque the bound becomes the timer/counter count, so an
                // index that is valid among analog channels can still be out of range here.
                max = tempRecorder.TimerCounterChannels.Count;
            }

            // requestedIndex keeps the caller's index before the voltage shift. The retry below
            // therefore passes requestedIndex + 1, and the shift is applied afresh. Example with 8
            // channels: voltage 0 maps to 4; if that is in use, the retry with 1 maps to 5.
            int requestedIndex = channelIndex;
            // EC200_C600 and EC201_C600 keep voltage indices unshifted.
            if (typeof(T) == typeof(IPWVoltageChannel) && recorderType != ILO.Engine.CtrlRecorderPartNumberType.EC200_C600 && recorderType != ILO.Engine.CtrlRecorderPartNumberType.EC201_C600)
            {
                if (recorderType == ILO.Engine.CtrlRecorderPartNumberType.EC210_C204)
                {
                    if (channelArray[0] is IPWCurrentChannel)
                    {
                        // On an EC210_C204 recorder, voltage channels are shifted by half the
                        // channel count only when the first matching channel is also a current
                        // channel. For example, with max 8, channel index 1 becomes 5.
                        channelIndex += max / 2;
                    }
                }
                else
                {
                    // Apart from EC200_C600, EC201_C600 and EC210_C204, voltage channels sit in
                    // the upper half of the recorder's channels. Index n maps to n + max / 2, so
                    // with 8 channels voltage index 0 is channel 4.
                    channelIndex += max / 2;
                }
            }

            // An index past the recorder's range returns default, and the caller treats that as
            // "no channel".
            if (channelIndex > max - 1)
            {
                // Example: voltage index 4 on an 8-channel recorder shifts to 8, which exceeds 7,
                // so default is returned.
                return default;
            }

            // This guards against the index running past the channels of type T on this recorder.
            // That list can be shorter than max.
            if (channelIndex > channelArray.Length - 1)
            {
                // channelArray holds only channels of type T. After a voltage shift to 4, the
                // array needs at least five entries for the lookup to proceed.
                return default;
            }

            if (channelArray[channelIndex] is T)
            {
                // Each retry raises the index by one, and both bounds above stop the recursion
                // once it passes the recorder's range.
                if (channelArray[channelIndex].InUse)
                {
                    // An index already in use moves the search to the next index. The recursion
                    // stops once the index passes max - 1 or the end of the matching channel
                    // array.
                    return GetChannel<T>(powerWizardSetup, recorderIndex, requestedIndex + 1);
                }
                else
                {
                    // The first free channel found at or after the requested index is returned.
                    return (T)channelArray[channelIndex];
                }
            }

            // The indexed entry was taken from an array filtered by T, so the `is T` test above
            // holds and this line is reached only if it does not.
            return default;
        }

        #endregion
    }
}
