/*
 * Runs formula generation end to end for one three-phase phase-to-neutral measurement point on a
 * mainframe with a recorder of six voltage inputs. A Basic_Mains setup gets a block with one input
 * whose measurement point receives the measurement method, its first config setup and the first
 * available cycle provider. After two GenerateFormulas calls, the mainframe's real-time formula
 * sheet and the formula database are both checked for the channel alias, the cycle detection and
 * the power formulas, named after the point's Identifier.
 */
using System.Linq;
using Perception.FormulaDatabase;
using Perception.ILO.Engine;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Data.MeasurementMethods;
using Perception.PowerWizard.Interfaces;
using Perception.RTFormulaDatabase;
using Xunit;

namespace Perception.Tests.PowerWizardGHS
{
    public class GHSFormulaGenerationTests
    {
        [Fact]
        public void AThreePhaseSetupDeploysItsRealTimeAndPostProcessingFormulasThroughTheGHSProvider()
        {
            using (var engine = new GHSEngineFixture())
            {
                CtrlMainFrame mainFrame = engine.AddMainframe("GHS-5010");
                CtrlRecorder recorder = mainFrame.Recorders.Add("A");
                recorder.RecorderPartNumberEnum = CtrlRecorderPartNumberType.PN_M003;
                // Six voltage channels, A01 to A06, on a PN_M003 recorder, without the
                // timer/counter and event channels that AddM003Recorder would add.
                for (int n = 1; n <= 6; n++)
                    recorder.Channels.Add("A0" + n).AmplifierType = PerceptionCommon.AmplifierType.AmplifierType_V;

                using (var powerWizardSetup = new PowerWizardSetup(PWTemplateType.Basic_Mains))
                {
                    IPWSetup setup = powerWizardSetup;
                    IPWCycleProviderManager cycles = setup.CycleDetectorManager;
                    IPWBlock block = setup.Diagram.CreateBlock();
                    setup.Diagram.Blocks.Add(block);
                    // The block's single input carries the measurement point that the method,
                    // config setup and cycle provider are attached to below.
                    block.Inputs.Add(new BlockConnector(block, "in"));
                    IPWMeasurementPoint point = block.Inputs[0].MeasurementPoint;
                    point.CreateMeasurementMethod(new AC3Phase_Phase2NeutralMMInfo(), setup.PowerWizardHardwareManager);
                    // Uses the first config setup the method offers, so the test depends on that
                    // list not being empty.
                    point.MeasurementMethod.CreateConfigSetup(point.MeasurementMethod.PossibleConfigSetups[0]);
                    point.CycleProvider = cycles.CreateCycleProvider(cycles.AvailableProviders.First());

                    // The two calls differ only in their first argument; after both, formulas
                    // exist in the mainframe's sheet and in the formula database.
                    setup.GenerateFormulas(true, false, null);
                    setup.GenerateFormulas(false, false, null);

                    // Real time: the channel aliases, the cycle detection and the reactive power from the
                    // apparent and active power are lines of the mainframe's formula sheet.
                    string id = point.Identifier;
                    // Lines without a name are dropped before ToDictionary, which would throw on a
                    // repeated name.
                    var realTime = RTFormulasManager.Instance.GetRTFormulasFromMainframe(mainFrame).GetRTFormulas().Where(f => !string.IsNullOrEmpty(f.Name)).ToDictionary(f => f.Name, f => f.Expression);
                    Assert.Equal("A." + id + ".i_1", realTime[id + ".i_1"]);
                    Assert.StartsWith("@CycleDetect ( ", realTime.Single(f => f.Key.EndsWith(".Cycle_Master")).Value);
                    // Q is the square root of S squared minus P squared; for example, S of 5 and P
                    // of 3 give Q of 4.
                    Assert.Equal("@Sqrt ( ( ( " + id + ".S_1 * " + id + ".S_1 ) - ( " + id + ".P_1 * " + id + ".P_1 ) ) )", realTime[id + ".Q_1"]);

                    // Post-processing: the same power formulas as lines of the formula database.
                    Formulas postProcessing = FormulaDB.Instance.Formulas;
                    // The post-processing text refers to each other formula with the prefix
                    // "Formula.", while the real-time text uses the bare name.
                    Assert.Equal("@Sqrt ( ( ( Formula." + id + ".S_1 * Formula." + id + ".S_1 ) - ( Formula." + id + ".P_1 * Formula." + id + ".P_1 ) ) )", postProcessing[id + ".Q_1"].Expression);
                    Assert.StartsWith("@CycleRMS ( Formula." + id + ".i_1 ; ", postProcessing[id + ".I_1"].Expression);
                }
            }
        }
    }
}
