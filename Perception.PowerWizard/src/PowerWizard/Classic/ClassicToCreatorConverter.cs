using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Perception.PowerWizard.Classic;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard
{
    /// <summary>
    /// Turns a classic eDrive setup into a Power Wizard diagram (the template its layout stands
    /// for), and holds the diagram helpers the templates are built with.
    /// </summary>
    internal class ClassicToCreatorConverter : IDisposable
    {
        /// <summary>
        /// The side of a block a measurement point sits on.
        /// </summary>
        internal enum MeasurementLocation
        {
            Input,
            Output,
        }

        /// <summary>
        /// The templates in the order the classic layouts are matched against.
        /// </summary>
        static readonly PWTemplateType[] s_ConvertibleTemplates =
        {
            PWTemplateType.Grid,
            PWTemplateType.Mains_Star,
            PWTemplateType.Mains_AC1Phase,
            PWTemplateType.Mains_Delta_Arron,
            PWTemplateType.Mains_Load,
            PWTemplateType.Mains_Load_Delta,
            PWTemplateType.Dual_Inverter_Parallel_Star,
            PWTemplateType.Dual_Inverter_Series_Star,
            PWTemplateType.Single_Inverter_Parallel_Star,
        };

        eDriveSetup _classicSetup;
        IPWSetup _powerWizardSetup;
        PWTemplateType _templateType;

        public ClassicToCreatorConverter(eDriveSetup classicSetup, IPWSetup powerWizardSetup)
        {
            _classicSetup = classicSetup;
            _powerWizardSetup = powerWizardSetup;
        }

        /// <summary>
        /// The template whose layout is the classic setup's mode.
        /// </summary>
        internal PWTemplateType TemplateType => _templateType;

        /// <summary>
        /// Builds the diagram of the template that matches the classic layout.
        /// </summary>
        public void Convert()
        {
            eDriveMode mode = _classicSetup?.Mode ?? eDriveMode.DriveLine_2Recorders;
            _templateType = s_ConvertibleTemplates.FirstOrDefault(t => TemplateHelper.ConvertTemplateToMode(t) == mode);
            TemplateHelper.CreateDiagram(_templateType, _powerWizardSetup);
        }

        /// <summary>
        /// Assigns the hardware channels to the converted diagram once the hardware reports
        /// channels; false while there are none yet.
        /// </summary>
        public bool AttachChannels()
        {
            if (!(_powerWizardSetup?.PowerWizardHardwareManager?.Channels?.Count > 0))
            {
                return false;
            }

            TemplateHelper.AssignChannels(_templateType, _powerWizardSetup);
            return true;
        }

        public void Dispose()
        {
            _classicSetup = null;
            _powerWizardSetup = null;
        }

        /// <summary>
        /// Stores <paramref name="image"/> as the block's large image and a 32x32 copy as its small
        /// image (PNG bytes).
        /// </summary>
        internal static void SetImageToBlock(IPWBlock block, Image image)
        {
            if (block == null || image == null)
            {
                return;
            }

            block.LargeImage = ToPng(image);
            using (var small = new Bitmap(image, new Size(32, 32)))
            {
                block.SmallImage = ToPng(small);
            }
        }

        static byte[] ToPng(Image image)
        {
            using (var stream = new MemoryStream())
            {
                image.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// The blocks grouped by their column (Location.Item1).
        /// </summary>
        internal static void GetBlocksPerColumn(List<IPWBlock> blocks, out Dictionary<int, List<IPWBlock>> blocksPerColumn)
        {
            blocksPerColumn = new Dictionary<int, List<IPWBlock>>();
            foreach (IPWBlock block in blocks.Where(b => b?.Location != null))
            {
                if (!blocksPerColumn.TryGetValue(block.Location.Item1, out List<IPWBlock> column))
                {
                    column = new List<IPWBlock>();
                    blocksPerColumn[block.Location.Item1] = column;
                }
                column.Add(block);
            }
        }

        /// <summary>
        /// Wires each column to the next: blocks on the same row are joined; a column of one
        /// block is joined to every block of its neighbour (a common source or sink).
        /// </summary>
        internal static void ConnectBlocksBetweenColumns(Dictionary<int, List<IPWBlock>> blocksPerColumn)
        {
            List<int> columns = blocksPerColumn.Keys.OrderBy(c => c).ToList();
            for (int i = 0; i + 1 < columns.Count; i++)
            {
                List<IPWBlock> left = blocksPerColumn[columns[i]];
                List<IPWBlock> right = blocksPerColumn[columns[i + 1]];

                foreach (IPWBlock source in left)
                {
                    List<IPWBlock> targets = left.Count == 1 ? right
                        : right.Count == 1 ? right
                        : right.Where(b => b.Location.Item2 == source.Location.Item2).ToList();

                    for (int t = 0; t < targets.Count; t++)
                    {
                        IPWBlock target = targets[t];
                        int sourceIndex = left.Count == 1 ? t : 0;
                        int targetIndex = right.Count == 1 ? left.IndexOf(source) : 0;
                        if (source.Outputs.Count == 0 || target.Inputs.Count == 0)
                        {
                            continue;
                        }

                        IPWBlockConnector output = source.Outputs[Math.Min(sourceIndex, source.Outputs.Count - 1)];
                        IPWBlockConnector input = target.Inputs[Math.Min(targetIndex, target.Inputs.Count - 1)];
                        var link = new BlockConnectorLink { Source = output, Destination = input };
                        output.Connections.Add(link);
                        input.Connections.Add(link);
                    }
                }
            }
        }

        /// <summary>
        /// The measured points of the blocks' connectors (those given a measurement method),
        /// inputs before outputs. Cycle detection and efficiencies are set up on these only.
        /// </summary>
        internal static List<IPWMeasurementPoint> GetMeasurementPointsFromBlocks(List<IPWBlock> blocks)
        {
            return blocks.Where(b => b != null).SelectMany(b => b.InAndOutputs)
                .Select(c => c?.MeasurementPoint).Where(mp => mp?.MeasurementMethod != null).ToList();
        }

        /// <summary>
        /// Gives the measurement point a new measurement method of the given kind.
        /// </summary>
        internal static void AssignMeasurementInfoToMeasurementPoint(IPWMeasurementPoint measurementPoint, IPWMeasurementMethodInfo measurementMethodInfo, IPWSetup powerWizardSetup)
        {
            measurementPoint?.CreateMeasurementMethod(measurementMethodInfo, powerWizardSetup?.PowerWizardHardwareManager);
        }

        /// <summary>
        /// One efficiency block from the input stage's points to the output stage's points, when
        /// both stages are measured.
        /// </summary>
        internal static List<IPWEfficiencyBlock> GetEfficiencyBlocks(IPWSetup powerWizardSetup, List<IPWMeasurementPoint> inputs, object classicInput, List<IPWMeasurementPoint> outputs, object classicOutput, eDriveMode mode, PWTemplateType templateType = default(PWTemplateType))
        {
            var efficiencyBlocks = new List<IPWEfficiencyBlock>();
            if (powerWizardSetup?.Diagram == null || inputs == null || outputs == null || inputs.Count == 0 || outputs.Count == 0)
            {
                return efficiencyBlocks;
            }

            efficiencyBlocks.Add(CreateEfficiencyBlock(powerWizardSetup, inputs, outputs));
            return efficiencyBlocks;
        }

        /// <summary>
        /// The efficiency between the two mechanical points of a motor/generator pair (none for an
        /// eAxle, whose mechanical points all belong to the drive side).
        /// </summary>
        internal static List<IPWEfficiencyBlock> GetEfficiencyBlocks(IPWSetup powerWizardSetup, List<IPWMeasurementPoint> mechanical, eDriveSetup_Mechanical classicMechanical, eDriveMode mode, PWTemplateType templateType)
        {
            if (mechanical == null || mechanical.Count < 2 || TemplateHelper.IseAxle(templateType))
            {
                return new List<IPWEfficiencyBlock>();
            }

            return GetEfficiencyBlocks(powerWizardSetup, mechanical.Take(1).ToList(), classicMechanical, mechanical.Skip(1).Take(1).ToList(), classicMechanical, mode, templateType);
        }

        static IPWEfficiencyBlock CreateEfficiencyBlock(IPWSetup powerWizardSetup, List<IPWMeasurementPoint> inputs, List<IPWMeasurementPoint> outputs)
        {
            IPWEfficiencyBlock efficiencyBlock = powerWizardSetup.Diagram.CreateEfficiencyBlock();
            efficiencyBlock.BeginDefer();
            foreach (IPWEfficiencyItem item in inputs.OfType<IPWEfficiencyItem>())
            {
                efficiencyBlock.Inputs.Add(item);
            }
            foreach (IPWEfficiencyItem item in outputs.OfType<IPWEfficiencyItem>())
            {
                efficiencyBlock.Outputs.Add(item);
            }
            efficiencyBlock.EndDefer();
            return efficiencyBlock;
        }
    }
}
