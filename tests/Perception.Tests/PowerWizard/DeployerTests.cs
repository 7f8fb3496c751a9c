/*
 * Drives the shared Deployer.Instance through its deferral calls, CancelDeploy and the
 * UpdatePerformanceManager begin and end events, and records which deploy requests reach a
 * DeployRequested handler and which createResultSheets flag each one carries. The first test wires
 * that handler to the setup's GenerateFormulas and reads the mainframe's real-time formula sheet
 * after each deploy. Deployer.Instance is one object for every test, so each test removes its
 * handler in a finally block, and the first also unbinds the setup. That way no later test
 * receives a stale subscriber.
 */
using System.Collections.Generic;
using System.Linq;
using Perception.Common;
using Perception.EngineCommon;
using Perception.ILO.Engine;
using Perception.PowerWizard;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Interfaces;
using Perception.RTFormulaDatabase;
using Perception.Tests.PowerWizardGHS;
using Xunit;

namespace Perception.Tests.PowerWizard
{
    /// <summary>
    /// The Deployer watches the editor's setup and asks for a deploy; the editor (a WPF-holding control that does not
    /// load here) answers a request by generating the real-time formulas, as the handlers below do.
    /// </summary>
    public class DeployerTests
    {
        [Fact]
        public void TheChannelsATemplateSetupIsGivenAreDeployedToTheMainframesRealTimeFormulasEachOnceAndOk()
        {
            // Disposing the fixture at the end of this block removes the mainframe and recorder
            // added below.
            using (var engine = new GHSEngineFixture())
            {
                CtrlMainFrame mainFrame = engine.AddMainframe("GHS-3101");
                // The recorder supplies the channels the template assigns, and the real-time
                // formula sheet read below belongs to this mainframe.
                CtrlRecorder recorder = GHSEngineFixture.AddM003Recorder(mainFrame);

                using (var powerWizardSetup = new PowerWizardSetup(PWTemplateType.Mains_Star))
                {
                    // As the editor's SetupInitialBlocks: the template's diagram, then its channels, each in a deferral.
                    IPWSetup setup = powerWizardSetup;
                    // The handler ignores createResultSheets: every request it receives calls
                    // GenerateFormulas with true and the setup's own UseAcquisitionCycleSetup.
                    Deployer.BoolEventHandler deploy = (s, createResultSheets) => setup.GenerateFormulas(true, setup.UseAcquisitionCycleSetup);
                    // Binds the deployer to this setup and to the engine's acquisition setup; the
                    // finally block undoes this by passing two nulls.
                    Deployer.Instance.SetupControl(setup, EngineHelper.Engine.AcquisitionSetup);
                    Deployer.Instance.DeployRequested += deploy;
                    // The sheet is fetched once, and the same object is read after every deploy,
                    // so each check sees its content at that moment.
                    RTFormulas sheet = RTFormulasManager.Instance.GetRTFormulasFromMainframe(mainFrame);
                    try
                    {
                        // Requests raised while the diagram is built collapse into one, which is
                        // delivered at the outermost EndDeferDeploy, as the second test shows.
                        Deployer.Instance.BeginDeferDeploy();
                        TemplateHelper.CreateDiagram(PWTemplateType.Mains_Star, setup);
                        Deployer.Instance.EndDeferDeploy();
                        // The machine's channels first: its cycles come from the inverter's detector, which deploys them
                        // on its own until the inverter's method makes them.
                        IPWMeasurementPoint motor = setup.Diagram.Blocks[1].Outputs[0].MeasurementPoint;
                        motor.MeasurementMethod.CreateConfigSetup(motor.MeasurementMethod.PossibleConfigSetups[0]);
                        // No deferral is open here, so the handler runs at once and deploys the
                        // motor's channels before the template assigns the rest.
                        Deployer.Instance.FireDeployRequested(false);
                        Deployer.Instance.BeginDeferDeploy();
                        TemplateHelper.AssignChannels(PWTemplateType.Mains_Star, setup);
                        // The second test shows that EndDeferDeploy(false) drops a held request;
                        // passing true lets the channels assigned in this deferral reach the sheet
                        // checked below.
                        Deployer.Instance.EndDeferDeploy(true);

                        IPWMeasurementPoint inverter = setup.Diagram.Blocks[0].Outputs[0].MeasurementPoint;
                        Assert.Equal(6, inverter.MeasurementMethod.ConfigSetup.ConfigSetupInfo.Channels.Count);
                        Assert.Equal(new[] { "T01", "T02" }, motor.MeasurementMethod.ConfigSetup.ConfigSetupInfo.Channels.Select(c => c.Name));
                        // The first pass checks the sheet after the deferral ends and the second
                        // pass checks it after one more request. A repeated deploy must therefore
                        // keep the status Ok, raise no errors and add no duplicate names. The
                        // third request is checked only through the expressions after the finally
                        // block.
                        for (int deployment = 1; deployment <= 2; deployment++)
                        {
                            // Rows without a name are left out of every check.
                            var lines = sheet.GetRTFormulas().Where(f => !string.IsNullOrEmpty(f.Name)).ToList();
                            Assert.Equal(CtrlRTFormulaDBResult.CtrlRTFormulaDBResult_Ok, sheet.DeploymentStatus);
                            Assert.Empty(lines.SelectMany(f => f.ErrorInfos.GetErrors()));
                            // The counts before and after Distinct are equal only if no name
                            // appears twice.
                            Assert.Equal(lines.Count, lines.Select(f => f.Name).Distinct().Count());
                            Deployer.Instance.FireDeployRequested(false);
                        }
                    }
                    finally
                    {
                        // This runs even when an assertion fails, so the shared deployer keeps no
                        // handler bound to a setup that is about to be disposed.
                        Deployer.Instance.DeployRequested -= deploy;
                        Deployer.Instance.SetupControl(null, null);
                    }

                    // ToDictionary would throw on a repeated name; the loop above has already
                    // ruled that out.
                    var realTime = sheet.GetRTFormulas().Where(f => !string.IsNullOrEmpty(f.Name)).ToDictionary(f => f.Name, f => f.Expression);
                    // The motor point's identifier prefixes every checked name and expression:
                    // with identifier X, the row named X.P_mech must read 2 * ( Pi ) * X.M * ( X.n
                    // / 60 ).
                    string id = setup.Diagram.Blocks[1].Outputs[0].MeasurementPoint.Identifier;
                    Assert.Equal("A." + id + ".M", realTime[id + ".M_raw"]);
                    Assert.Equal("2 * ( Pi ) * " + id + ".M * ( " + id + ".n / 60 )", realTime[id + ".P_mech"]);
                    Assert.Equal("@CycleInterval ( " + id + ".Instantaneous_time )", realTime[id + ".Cycle_Master_inst"]);
                }
            }
        }

        [Fact]
        public void DeferredRequestsAreFiredOnceAtTheOutermostEndDroppedByEndWithoutFireAndKeptByCancel()
        {
            // Holds the createResultSheets flag of each delivered request, in order of arrival.
            var requests = new List<bool>();
            Deployer.BoolEventHandler record = (s, createResultSheets) => requests.Add(createResultSheets);
            // This is the same instance the other tests use, so the handler is removed in the
            // finally block.
            Deployer deployer = Deployer.Instance;
            deployer.DeployRequested += record;
            try
            {
                deployer.BeginDeferDeploy();
                deployer.BeginDeferDeploy();
                deployer.FireDeployRequested(false);
                deployer.FireDeployRequested(false);
                // The inner end is not the outermost one, so both requests are still held.
                deployer.EndDeferDeploy();
                Assert.Empty(requests);
                deployer.EndDeferDeploy();
                // Both requests passed false, yet exactly one request arrives, and it carries
                // true.
                Assert.Equal(new[] { true }, requests);

                deployer.BeginDeferDeploy();
                deployer.FireDeployRequested();
                // Ending with false discards the held request, as the empty deferral below
                // confirms by delivering nothing.
                deployer.EndDeferDeploy(false);
                deployer.BeginDeferDeploy();
                deployer.EndDeferDeploy();
                Assert.Single(requests);

                deployer.BeginDeferDeploy();
                deployer.FireDeployRequested();
                // Nothing is delivered here and the request is kept. The next Begin and End pair
                // still reaches an outermost end, so CancelDeploy has also closed the deferral
                // opened above.
                deployer.CancelDeploy();
                Assert.Single(requests);
                deployer.BeginDeferDeploy();
                deployer.EndDeferDeploy();
                // The kept request arrives at that end, although no request was made inside the
                // pair.
                Assert.Equal(2, requests.Count);
            }
            finally
            {
                deployer.DeployRequested -= record;
            }
        }

        [Fact]
        public void ARequestDuringAnActionIsReplayedAtItsEndWithResultSheetsUnlessTheActionLoadedOrBoundTheSetup()
        {
            var requests = new List<bool>();
            Deployer.BoolEventHandler record = (s, createResultSheets) => requests.Add(createResultSheets);
            Deployer deployer = Deployer.Instance;
            deployer.DeployRequested += record;
            try
            {
                // Each action opens a deferral of updates around one request. The expected flags
                // are true, false, false and true in this order, so only the load and bind-diagram
                // actions replay their request without result sheets.
                foreach (var action in new[] { UpdatePerformanceManager.Action.MainframeConnection, UpdatePerformanceManager.Action.PowerWizardLoad, UpdatePerformanceManager.Action.PowerWizardBindDiagram, UpdatePerformanceManager.Action.TimeSessionUI })
                {
                    UpdatePerformanceManager.FireBeginDeferUpdatesEvent(action);
                    try
                    {
                        deployer.FireDeployRequested();
                    }
                    finally
                    {
                        // This sits in finally so that a throwing request still closes the
                        // action's deferral, and later actions are not nested inside it.
                        UpdatePerformanceManager.FireEndDeferUpdatesEvent(action);
                    }
                }
                // A harmonic file still to be attached keeps the request pending for the next action's end.
                UpdatePerformanceManager.FireBeginDeferUpdatesEvent(UpdatePerformanceManager.Action.AttachHarmonic);
                deployer.FireDeployRequested();
                UpdatePerformanceManager.FireEndDeferUpdatesEvent(UpdatePerformanceManager.Action.AttachHarmonic);
                // There are four entries for the four actions of the loop; the AttachHarmonic
                // request has not arrived yet.
                Assert.Equal(new[] { true, false, false, true }, requests);
                UpdatePerformanceManager.FireBeginDeferUpdatesEvent(UpdatePerformanceManager.Action.OpenRecording);
                UpdatePerformanceManager.FireEndDeferUpdatesEvent(UpdatePerformanceManager.Action.OpenRecording);
                // OpenRecording raised no request of its own, yet its end delivers the one held
                // since AttachHarmonic, with true.
                Assert.Equal(new[] { true, false, false, true, true }, requests);
            }
            finally
            {
                deployer.DeployRequested -= record;
            }
        }
    }
}
