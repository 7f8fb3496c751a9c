/*
 * Tests the real-time formula sheet through FormulaSheetFixture. SetLine writes a line's name,
 * units and expression, and the tests expect it to be parsed and deployed at once, unless it falls
 * inside a StartFormulaUpdate/EndFormulaUpdate pair. The tests then read ErrorInfos and the
 * fixture's DeployedNodes. A formula's top node carries its ChannelID, and nodes link to each
 * other by id through Operands and AliasedNodeId. Other tests cover moving lines by insert and
 * delete, reading lines the mainframe already holds, errors at deploy time, and the EtherCAT and
 * CAN slots of published formulas.
 */
using System;
using System.Linq;
using Perception.FormulaDatabase.Support;
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase;
using Xunit;

namespace Perception.Tests.RTFormulaDatabase
{
    public class RTFormulasTests
    {
        [Fact]
        public void ExpressionParsesToItsTreeAndTheDeployHandsItToTheMainframe()
        {
            using (var fixture = new FormulaSheetFixture())
            {
                RTFormula formula = fixture.SetLine(1, "P", "Ch1 * 2 + @Sine(Ch1)");

                Assert.Empty(formula.ErrorInfos.GetErrors());
                var nodes = fixture.DeployedNodes;
                RTFDBNode top = nodes.Single(n => n.NodeId == formula.ChannelID);
                // Multiplication binds tighter than addition, so Add is the top node. Its first
                // operand is Ch1 * 2 and its second is the Sine call.
                Assert.Equal(CtrlRTFormulaDBOperation.Add, top.Operation);
                RTFDBNode multiply = nodes.Single(n => n.NodeId == top.Operands[0]);
                RTFDBNode sine = nodes.Single(n => n.NodeId == top.Operands[1]);
                Assert.Equal(CtrlRTFormulaDBOperation.Multiply, multiply.Operation);
                Assert.Equal(CtrlRTFormulaDBOperation.SinFunction, sine.Operation);
                RTFDBNode input = nodes.Single(n => n.NodeId == multiply.Operands[0]);
                Assert.Equal(RTFDBNodeKind.PhysicalInput, input.Kind);
                // Ch1 was added as recorder 1, channel 2. The node stores these as 0 and 1,
                // counting from zero, with −1 as the bit index.
                Assert.Equal(new[] { 0, 1, -1 }, new[] { input.RecorderIndex, input.ChannelIndex, input.BitIndex });
                Assert.Equal(2.0, nodes.Single(n => n.NodeId == multiply.Operands[1]).Value);
                Assert.Equal(RTFDBNodeKind.PhysicalInput, nodes.Single(n => n.NodeId == sine.Operands[0]).Kind);
                Assert.Equal(CtrlRTFormulaDBResult.CtrlRTFormulaDBResult_Ok, fixture.Formulas.DeploymentStatus);
            }
        }

        [Fact]
        public void SyntaxErrorGivesAFatalErrorAndNothingIsDeployed()
        {
            using (var fixture = new FormulaSheetFixture())
            {
                RTFormula formula = fixture.SetLine(1, "P", "Ch1 * (2 +");

                ErrorInfo error = formula.ErrorInfos.GetErrors().Single();
                Assert.Equal(ErrorStatus.FatalError, error.ErrorStatus);
                Assert.Equal(ErrorType.ExpressionError, error.ErrorType);
                // A parse error stops the whole deployment, so none of the sheet's nodes reach the
                // mainframe and ParseError is set.
                Assert.Empty(fixture.DeployedNodes);
                Assert.True(fixture.Formulas.ParseError);
            }
        }

        [Fact]
        public void UnknownFunctionAndUndefinedSourceAreReportedAndNotDeployed()
        {
            using (var fixture = new FormulaSheetFixture())
            {
                RTFormula unknownFunction = fixture.SetLine(1, "A", "@NoSuchFunction(Ch1)");
                RTFormula undefinedSource = fixture.SetLine(2, "B", "Nowhere * 2");

                Assert.Contains(unknownFunction.ErrorInfos.GetErrors(), e => e.ErrorType == ErrorType.InvalidFunction && e.ErrorStatus == ErrorStatus.CriticalError);
                // The undefined source is only a warning, against a critical error for the unknown
                // function, yet neither formula is deployed.
                Assert.Contains(undefinedSource.ErrorInfos.GetErrors(), e => e.ErrorType == ErrorType.VARIABLE && e.ErrorStatus == ErrorStatus.WARNING);
                Assert.Empty(fixture.DeployedNodes);
            }
        }

        [Fact]
        public void AFormulaOnARecorderChannelAndAFormulaNamingItBothDeploy()
        {
            // The prepare step adds recorder A with channel i_1 before the sheet is made, so the
            // parser can know the name A.i_1.
            using (var fixture = new FormulaSheetFixture(mf => mf.Recorders.Add("A").Channels.Add("i_1")))
            {
                // Named before it is defined: the formula is deployed once the one it names is.
                RTFormula doubled = fixture.SetLine(1, "P2", "P * 2");
                RTFormula current = fixture.SetLine(2, "P", "A.i_1");

                Assert.Empty(doubled.ErrorInfos.GetErrors().Concat(current.ErrorInfos.GetErrors()));
                Assert.Equal(CtrlRTFormulaDBResult.CtrlRTFormulaDBResult_Ok, fixture.Formulas.DeploymentStatus);
                var nodes = fixture.DeployedNodes;
                // P becomes an alias node that points to the physical input of recorder 0, channel
                // 0.
                RTFDBNode alias = nodes.Single(n => n.NodeId == current.ChannelID);
                RTFDBNode input = nodes.Single(n => n.NodeId == alias.AliasedNodeId);
                Assert.Equal(new[] { 0, 0 }, new[] { input.RecorderIndex, input.ChannelIndex });
                RTFDBNode multiply = nodes.Single(n => n.NodeId == doubled.ChannelID);
                // P2's multiply reaches P through another alias node, whose AliasedNodeId is P's
                // ChannelID.
                Assert.Equal(current.ChannelID, nodes.Single(n => n.NodeId == multiply.Operands[0]).AliasedNodeId);

                // A renamed channel is known by its new name.
                fixture.MainFrame.Recorders[1].Channels[1].Name = "u_1";
                // Recorders and Channels are indexed from 1 here, while the deployed nodes count
                // from 0.
                Assert.Empty(fixture.SetLine(3, "U", "A.u_1").ErrorInfos.GetErrors());
                // The old name A.i_1 no longer resolves after the rename.
                Assert.NotEmpty(fixture.SetLine(4, "I", "A.i_1").ErrorInfos.GetErrors());
            }
        }

        [Fact]
        public void MinusBeforeANumberIsANegativeConstantAndBeforeASourceANegation()
        {
            using (var fixture = new FormulaSheetFixture())
            {
                // "-2.5" becomes a single scalar node with value −2.5, not a negation of 2.5.
                RTFormula constant = fixture.SetLine(1, "A", "-2.5");
                RTFormula negated = fixture.SetLine(2, "B", "-Ch1");

                var nodes = fixture.DeployedNodes;
                RTFDBNode scalar = nodes.Single(n => n.NodeId == constant.ChannelID);
                Assert.Equal(RTFDBNodeKind.Scalar, scalar.Kind);
                Assert.Equal(-2.5, scalar.Value);
                RTFDBNode negation = nodes.Single(n => n.NodeId == negated.ChannelID);
                Assert.Equal(CtrlRTFormulaDBOperation.CRF_OPERATION_NEGATION, negation.Operation);
            }
        }

        [Fact]
        public void AnEmptyArgumentOfAFunctionCountsAsAnArgument()
        {
            using (var fixture = new FormulaSheetFixture())
            {
                // Sine takes one argument: "(Ch1;)" gives two, the second one empty.
                RTFormula formula = fixture.SetLine(1, "A", "@Sine(Ch1;)");

                // The trailing ';' adds a second, empty argument, so Sine gets the wrong number of
                // arguments.
                Assert.Contains(formula.ErrorInfos.GetErrors(), e => e.ErrorType == ErrorType.WrongArgumentCount);
                Assert.Empty(fixture.DeployedNodes);
            }
        }

        [Fact]
        public void InsertAndDeleteRenumberTheLinesAndKeepTheMinimumCount()
        {
            using (var fixture = new FormulaSheetFixture())
            {
                RTFormula first = fixture.SetLine(1, "A", "Ch1");
                RTFormula second = fixture.SetLine(2, "B", "2");

                fixture.Formulas.Insert(1, 2);
                Assert.Equal(22, fixture.Formulas.Count);
                Assert.Same(first, fixture.Formulas[3]);
                Assert.Equal(4, second.LineNumber);

                fixture.Formulas.Delete(1, 3);
                Assert.Equal(20, fixture.Formulas.Count);
                Assert.Same(second, fixture.Formulas[1]);
                Assert.Equal(1, second.LineNumber);
                Assert.True(first.IsDisposed);
            }
        }

        [Fact]
        public void InitializeReadsTheLinesTheMainframeKeeps()
        {
            using (var fixture = new FormulaSheetFixture(mf => mf.RTFormulaDB.SetText(3, "Q\tCh1 / 2\tV")))
            {
                RTFormula formula = fixture.Formulas[3];
                Assert.Equal(new[] { "Q", "Ch1 / 2", "V" }, new[] { formula.Name, formula.Expression, formula.Units });
                Assert.Equal(CtrlRTFormulaDBOperation.Divide, fixture.DeployedNodes.Single(n => n.NodeId == formula.ChannelID).Operation);
            }
        }

        [Fact]
        public void ChangesInsideAnUpdateAreDeployedTogetherAtItsEnd()
        {
            using (var fixture = new FormulaSheetFixture())
            {
                // Inside an update, setting lines deploys nothing, as the empty node list shows.
                fixture.Formulas.StartFormulaUpdate();
                RTFormula first = fixture.SetLine(1, "A", "Ch1 + 1");
                RTFormula second = fixture.SetLine(2, "B", "Ch1 - 1");
                Assert.Empty(fixture.DeployedNodes);

                // Ending the update with true deploys both changed lines together.
                fixture.Formulas.EndFormulaUpdate(true);
                var nodes = fixture.DeployedNodes;
                Assert.Equal(CtrlRTFormulaDBOperation.Add, nodes.Single(n => n.NodeId == first.ChannelID).Operation);
                Assert.Equal(CtrlRTFormulaDBOperation.Subtract, nodes.Single(n => n.NodeId == second.ChannelID).Operation);
            }
        }

        [Fact]
        public void AnOperandTheMainframeDoesNotKnowGivesADeploymentErrorNamingIt()
        {
            // The source "Gone" is known to the parser through RTFSources, but the test expects
            // the mainframe to reject it when the formula is deployed.
            using (var fixture = new FormulaSheetFixture(mf => mf.RTFSources.AddFunction("Gone", 4711)))
            {
                RTFormula formula = fixture.SetLine(1, "A", "Gone * 2");

                Assert.Contains(formula.ErrorInfos.GetErrors(), e => e.ErrorType == ErrorType.Deployment && e.ErrorStatus == ErrorStatus.FatalError && e.ErrorMessage == "Invalid operand 'Gone'");
                Assert.Equal(CtrlRTFormulaDBResult.ERROR, fixture.Formulas.DeploymentStatus);
            }
        }
    
        [Fact]
        public void PublishedFormulasGetTheLowestFreeEtherCATIndexAndCANSlot()
        {
            // The variable is set before the fixture so the sheet is made with both modules. The
            // finally block clears it again so later tests do not inherit it.
            Environment.SetEnvironmentVariable("PERCEPTION_MAINFRAME_MODULES", "EtherCAT,CANOut");
            try
            {
                using (var fixture = new FormulaSheetFixture())
                {
                    RTFormula first = Publish(fixture.SetLine(1, "A", "Ch1"));
                    RTFormula second = Publish(fixture.SetLine(2, "B", "Ch1 * 2"));
                    Assert.Equal(new int?[] { 1, 2 }, new[] { first.EtherCATOneBasedObjectID, second.EtherCATOneBasedObjectID });
                    // Both formulas share CAN message 0x100: A starts at bit 0 and B at bit 32.
                    Assert.Equal(new int?[] { 0x100, 0, 0x100, 32 }, new[] { first.CANMessageID, first.CANMessageStartBit, second.CANMessageID, second.CANMessageStartBit });

                    fixture.Formulas.Delete(1);
                    RTFormula third = Publish(fixture.SetLine(3, "C", "Ch1 + 1"));
                    Assert.Equal(2, second.EtherCATOneBasedObjectID);
                    Assert.Equal(1, third.EtherCATOneBasedObjectID);
                    Assert.Equal(new int?[] { 0x100, 0 }, new[] { third.CANMessageID, third.CANMessageStartBit });
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("PERCEPTION_MAINFRAME_MODULES", null);
            }
        }

        /// <summary>
        /// Turns on both publish flags and returns the same formula so the call can wrap SetLine.
        /// </summary>
        private static RTFormula Publish(RTFormula formula)
        {
            formula.PublishToEtherCAT = true;
            formula.PublishToCAN = true;
            return formula;
        }
    }
}
