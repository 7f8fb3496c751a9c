/*
 * Tests the formula factories and region deployment of the GHS provider's two formula databases.
 * The post-processing database writes lines to the formula database, where references carry the
 * prefix "Formula."; the real-time database writes to the formula sheet of each connected
 * mainframe, with bare names. Deployments run between BeginDefer and EndDefer: deploying a region
 * again replaces its lines, and AddRegionToRemove removes them. Real-time operations with storage
 * turned on are then offered as additional data, and that offer has to survive a deployment made
 * during a deferred control update.
 */
using System.Collections.Generic;
using System.Linq;
using Perception.Common;
using Perception.FormulaDatabase;
using Perception.ILO.Engine;
using Perception.PowerWizard.Data.Formula;
using Perception.PowerWizard.GHS;
using Perception.PowerWizard.Interfaces;
using Perception.RTFormulaDatabase;
using Xunit;

namespace Perception.Tests.PowerWizardGHS
{
    public class GHSFormulaTests
    {
        /// <summary>
        /// Other operations render a named operation by its name, so the name is set here right
        /// after creation, before any expression that refers to it is read.
        /// </summary>
        private static IPWFormulaOperation Named(IPWFormulaFactory factory, string name, PWFormulas type, params IPWFormulaInput[] inputs)
        {
            IPWFormulaOperation operation = factory.CreateOperation(type, inputs);
            operation.Name = name;
            return operation;
        }

        [Fact]
        public void PostProcessingFormulasWriteFormulaDatabaseText()
        {
            using (var provider = new GHSPowerWizardHardwareProvider())
            {
                IPWFormulaDatabase database = ((IPWHardwareProvider)provider).PostProcessingFormulaDatabase;
                IPWFormulaFactory factory = database.FormulaFactory;
                Assert.False(factory.IsRTFDB);

                IPWFormulaOperation u = Named(factory, "GHS U1", PWFormulas.Alias, new FormulaStringInput("Recorder_A.U1"));
                IPWFormulaOperation i = Named(factory, "GHS I1", PWFormulas.Alias, new FormulaStringInput("Recorder_A.I1"));
                // The "/" in this name becomes "_" in references and in the formula line, as the
                // assertions on "GHS P1_ph" show.
                IPWFormulaOperation p = Named(factory, "GHS P1/ph", PWFormulas.Power1Phase, (IPWFormulaInput)u, (IPWFormulaInput)i);
                // Inputs: the signal, the count formula, then 10, 2 and 1, two nulls and a final
                // "0". The detect text below uses the signal and the three numbers, and the count
                // input shows up only in the CycleRMS text.
                IPWFormulaOperation detector = Named(factory, "GHS CD", PWFormulas.CycleDetector, (IPWFormulaInput)u, new FormulaStringInput("Formula.GHS_CD_count"),
                    new FormulaStringInput("10"), new FormulaStringInput("2"), new FormulaStringInput("1"), null, null, new FormulaStringInput("0"));
                IPWFormulaOperation rms = Named(factory, "GHS U1 rms", PWFormulas.CycleRMS, (IPWFormulaInput)u, (IPWFormulaInput)detector);
                // Unnamed operations are written inline, and the PI constant is wrapped in
                // parentheses.
                IPWFormulaInput unnamed = (IPWFormulaInput)factory.CreateOperation(PWFormulas.Multiply, (IPWFormulaInput)p, (IPWFormulaInput)factory.CreateOperation(PWFormulas.PI));

                Assert.Equal("Formula.GHS U1 * Formula.GHS I1", ((IPWFormulaInput)p).PostProcessingExpression);
                Assert.Equal("@CycleDetect ( Formula.GHS U1 ; 10 ; 2 ; 1 )", ((IPWFormulaInput)detector).PostProcessingExpression);
                Assert.Equal("@CycleRMS ( Formula.GHS U1 ; Formula.GHS_CD_count ; Formula.GHS CD )", ((IPWFormulaInput)rms).PostProcessingExpression);
                Assert.Equal("Formula.GHS P1_ph * ( System.Constants.Pi )", unnamed.PostProcessingExpression);
                Assert.False(factory.OperationSupported(PWFormulas.StartStopTriggerOnBooleanChange));
                // An unsupported operation gives null instead of an operation object.
                Assert.Null(factory.CreateOperation(PWFormulas.StartStopTriggerOnBooleanChange));

                // The named operations of a region become formula lines; deploying the region again replaces them.
                Formulas formulas = FormulaDB.Instance.Formulas;
                // Deploys the same region twice to show that the second deployment replaces the
                // lines instead of adding duplicates.
                for (int n = 0; n < 2; n++)
                {
                    database.BeginDefer();
                    database.DeployRegion("GHS Power", new List<IPWFormulaOperation> { u, i, p }, null);
                    Assert.True(database.EndDefer());
                }

                Assert.Single(formulas.Where(f => f.Name == "GHS P1_ph"));
                Assert.Equal("Formula.GHS U1 * Formula.GHS I1", formulas["GHS P1_ph"].Expression);
                // The region's lines follow the list order u, i, p, so the power line is two lines
                // after the voltage alias.
                Assert.Equal(formulas["GHS U1"].LineNumber + 2, formulas["GHS P1_ph"].LineNumber);

                database.BeginDefer();
                // The removal takes effect when EndDefer runs, after which looking up the name
                // returns null.
                database.AddRegionToRemove("GHS Power");
                database.EndDefer();
                Assert.Null(formulas["GHS U1"]);
            }
        }

        [Fact]
        public void APercentageHysteresisIsScaledByTheSpanOfTheCycleDetectorsSignal()
        {
            using (var provider = new GHSPowerWizardHardwareProvider())
            {
                IPWFormulaFactory factory = ((IPWHardwareProvider)provider).PostProcessingFormulaDatabase.FormulaFactory;

                // Signal of span 400, hysteresis 5 % (the last input 1 marks a percentage): 20.
                IPWFormulaOperation detector = Named(factory, "GHS CD", PWFormulas.CycleDetector, new FormulaStringInput("Recorder_A.U1") { Span = 400 },
                    new FormulaStringInput("Formula.GHS_CD_count"), new FormulaStringInput("10"), new FormulaStringInput("5"), new FormulaStringInput("1"),
                    null, null, new FormulaStringInput("1"));

                // The count input is still left out of the detect text, and the fourth argument 1
                // is passed through as given.
                Assert.Equal("@CycleDetect ( Recorder_A.U1 ; 10 ; 20 ; 1 )", ((IPWFormulaInput)detector).PostProcessingExpression);
            }
        }

        [Fact]
        public void RealTimeFormulasWriteRealTimeFormulaTextToTheMainframes()
        {
            using (var engine = new GHSEngineFixture())
            using (var provider = new GHSPowerWizardHardwareProvider())
            {
                CtrlMainFrame mainFrame = engine.AddMainframe("GHS-5007");
                IPWFormulaDatabase database = ((IPWHardwareProvider)provider).RealTimeFormulaDatabase;
                IPWFormulaFactory factory = database.FormulaFactory;
                Assert.True(factory.IsRTFDB);

                // Three inputs to Subtract give a chained subtraction, left to right.
                IPWFormulaOperation loss = Named(factory, "Loss", PWFormulas.Subtract, new FormulaStringInput("230"), new FormulaStringInput("12.5"), new FormulaStringInput("0.5"));
                IPWFormulaOperation mean = Named(factory, "Loss mean", PWFormulas.TimedMean, (IPWFormulaInput)loss, new FormulaStringInput("0.1"));
                IPWFormulaInput negated = (IPWFormulaInput)factory.CreateOperation(PWFormulas.UnaryMinus, (IPWFormulaInput)mean);
                // Storage is turned on for both operations; the additional-data checks below
                // depend on formulas that store their results.
                loss.StorageEnabled = true;
                mean.StorageEnabled = true;

                Assert.Equal("230 - 12.5 - 0.5", ((IPWFormulaInput)loss).RealTimeExpression);
                Assert.Equal("@TimedMean ( Loss ; 0.1 )", ((IPWFormulaInput)mean).RealTimeExpression);
                // The name with a space is written bare, without quotes or a prefix.
                Assert.Equal("- Loss mean", negated.RealTimeExpression);
                // RegionStart is not supported by the real-time factory.
                Assert.False(factory.OperationSupported(PWFormulas.RegionStart));

                database.BeginDefer();
                database.DeployRegion("GHS Loss", new List<IPWFormulaOperation> { loss, mean }, null);
                Assert.True(database.EndDefer());

                // The lines land in the formula sheet of the mainframe the fixture connected.
                RTFormulas sheet = RTFormulasManager.Instance.GetRTFormulasFromMainframe(mainFrame);
                Assert.Equal("230 - 12.5 - 0.5", sheet["Loss"].Expression);
                Assert.Equal("@TimedMean ( Loss ; 0.1 )", sheet["Loss mean"].Expression);
                Assert.True(database.Initialized);

                // The stored results of the mainframe's deployed formulas that compute are offered as additional
                // data (the stand-in's formula sheet has no TimedMean function).
                var additional = ((IPWAdditionalDataProvider)provider).AdditionalDataProviders;
                // (Another test's mainframe left connected may add its own lines.)
                Assert.Contains("Loss", additional.Select(d => d.Name));
                // Loss mean is deployed and stored but not offered, because its TimedMean
                // expression does not compute on this mainframe's sheet.
                Assert.DoesNotContain("Loss mean", additional.Select(d => d.Name));
            }
        }

        [Fact]
        public void ADeploymentDuringADeferredUpdateKeepsTheFormulasAlreadyOffered()
        {
            using (var engine = new GHSEngineFixture())
            using (var provider = new GHSPowerWizardHardwareProvider())
            {
                engine.AddMainframe("GHS-5013");
                IPWFormulaDatabase database = ((IPWHardwareProvider)provider).RealTimeFormulaDatabase;
                IPWFormulaFactory factory = database.FormulaFactory;
                IPWFormulaOperation kept = Named(factory, "Kept", PWFormulas.Subtract, new FormulaStringInput("230"), new FormulaStringInput("12.5"));
                kept.StorageEnabled = true;
                database.BeginDefer();
                database.DeployRegion("GHS Kept", new List<IPWFormulaOperation> { kept }, null);
                Assert.True(database.EndDefer());
                Assert.Contains("Kept", ((IPWAdditionalDataProvider)provider).AdditionalDataProviders.Select(d => d.Name));

                // Opens a deferred control update around a second deployment.
                UpdatePerformanceManager.FireBeginDeferUpdatesEvent(UpdatePerformanceManager.Action.ControlUpdate);
                try
                {
                    IPWFormulaOperation later = Named(factory, "Later", PWFormulas.Subtract, new FormulaStringInput("400"), new FormulaStringInput("1"));
                    later.StorageEnabled = true;
                    database.BeginDefer();
                    database.DeployRegion("GHS Later", new List<IPWFormulaOperation> { later }, null);
                    database.EndDefer();
                }
                finally
                {
                    // Ends the deferred update even when the deployment throws, so the shared
                    // update state is not left open.
                    UpdatePerformanceManager.FireEndDeferUpdatesEvent(UpdatePerformanceManager.Action.ControlUpdate);
                }

                // The formula offered before the deferred update is still offered afterwards;
                // nothing is asserted about Later.
                Assert.Contains("Kept", ((IPWAdditionalDataProvider)provider).AdditionalDataProviders.Select(d => d.Name));
            }
        }
    }
}
