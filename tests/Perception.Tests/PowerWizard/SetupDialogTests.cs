/*
 * Opens the setup editor's WinForms dialogs on a setup and checks what they show and what their
 * buttons change: the channel assignment list and its grouping, zero balance and shunt, setpoint
 * set selection, the optional analysis preferences page, the offset angle dialog and the
 * template's choice of voltage channel. xUnit builds a new instance for each test. The constructor
 * adds a mainframe with a recorder, keeps that recorder and one of its timer/counter channels, and
 * creates the template's diagram without channels. Dispose returns the acquisition state to Idle
 * and then disposes the setup and the engine fixture. Designer controls are found by name and
 * private members through reflection, so renaming any of them breaks these tests only at run time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Perception.Common;
using Perception.FormulaDatabase;
using Perception.ILO.Engine;
using Perception.Interfaces;
using Perception.Sheets;
using Perception.Tests.Sheets;
using Perception.PowerWizard;
using Perception.PowerWizard.Controls;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Interfaces;
using Perception.SetpointData;
using Perception.SetpointData.Interfaces;
using Perception.Sheets.PowerWizard;
using Perception.Tests.PowerWizardGHS;
using Xunit;

namespace Perception.Tests.PowerWizard
{
    /// <summary>
    /// The setup dialogs of the setup editor, opened on a setup made from a template whose channels come from a mainframe
    /// of the engine stand-in.
    /// </summary>
    public class SetupDialogTests : IDisposable
    {
        /// <summary>
        /// The template of the setup built in the constructor; the offset angle test builds its own
        /// Mains_Star setup instead.
        /// </summary>
        const PWTemplateType Template = PWTemplateType.Dual_Inverter_Parallel_Star;

        /// <summary>
        /// Disposed last in Dispose, after the setup that uses its channels.
        /// </summary>
        readonly GHSEngineFixture _engine = new GHSEngineFixture();
        /// <summary>
        /// Kept so the offset angle test can add this recorder to the acquisition system's GroupAll
        /// and remove it again.
        /// </summary>
        readonly CtrlRecorder _recorder;
        /// <summary>
        /// The zero-balance test sets this channel's electrical value and reads back its
        /// ZeroOffset.
        /// </summary>
        readonly CtrlTimerCounterChannel _torque;
        readonly PowerWizardSetup _powerWizardSetup;

        public SetupDialogTests()
        {
            CtrlMainFrame mainFrame = _engine.AddMainframe("GHS-7001");
            CtrlRecorder recorder = _recorder = GHSEngineFixture.AddM003Recorder(mainFrame);
            // Index 1 of the recorder's timer/counter channels, taken before any setup exists.
            _torque = recorder.TimerCounterChannels[1];

            _powerWizardSetup = new PowerWizardSetup(Template);
            // Only the diagram is created: no point has channels until a test calls
            // AssignFirstChannels on its connector.
            TemplateHelper.CreateDiagram(Template, Setup);
        }

        IPWSetup Setup => _powerWizardSetup;

        public void Dispose()
        {
            // The zero-balance tests leave the state at Running; it is put back to Idle before the
            // setup is disposed.
            Setup.PowerWizardHardwareManager.AcquisitionState = PWAcquisitionState.Idle;
            _powerWizardSetup.Dispose();
            _engine.Dispose();
        }

        /// <summary>
        /// Creates the connector's configuration from the first entry of PossibleConfigSetups,
        /// which assigns that configuration's channels. It returns the method so that callers can
        /// read the new ConfigSetup and its channels.
        /// </summary>
        static IPWMeasurementMethod AssignFirstChannels(IPWBlockConnector connector)
        {
            IPWMeasurementMethod method = connector.MeasurementPoint.MeasurementMethod;
            method.CreateConfigSetup(method.PossibleConfigSetups[0]);
            return method;
        }

        [Fact]
        public void TheChannelAssignmentListsTheChannelsOfEveryMeasuredConnectorUnderMainframeAndRecorder()
        {
            // The inverter's second output has its channels; its first has none yet.
            IPWBlock inverter = Setup.Diagram.Blocks.Single(b => b.Outputs.Count == 2);
            // Single requires the template to have exactly one block with two outputs; any other
            // count throws before the form opens.
            IReadOnlyList<IPWChannel> channels = AssignFirstChannels(inverter.Outputs[1]).ConfigSetup.ConfigSetupInfo.Channels;

            using (var form = new ChannelAssignmentForm(Setup))
            {
                var list = (ListView)form.Controls.Find("lvChannelAssignment", true).Single();
                // Each row is flattened to its subitem texts joined by "|", so the structure of a
                // row can be compared as a single string.
                var rows = list.Items.Cast<ListViewItem>().Select(i => string.Join("|", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text))).ToList();

                var expected = new List<string> { "GHS-7001", "     A" };
                // The expected rows are one mainframe row, one recorder row, then one row per
                // channel sorted by name and indented ten spaces. Each channel row has its name,
                // its user name and two empty subitems; a channel X with user name Y gives "
                // X|Y||".
                expected.AddRange(channels.OrderBy(c => c.Name).Select(c => "          " + c.Name + "|" + c.UserName + "||"));
                Assert.Equal(6, channels.Count);
                // The first output has no channels and adds no rows.
                Assert.Equal(expected, rows);
            }
        }

        [Fact]
        public void TheChannelAssignmentGroupsByComponentAndByConnectorLeavingOutThoseWithoutChannels()
        {
            IPWBlock inverter = Setup.Diagram.Blocks.Single(b => b.Outputs.Count == 2);
            IPWBlock motor = Setup.Diagram.Blocks.Last();
            AssignFirstChannels(inverter.Outputs[1]);
            AssignFirstChannels(motor.Outputs[0]);

            using (var form = new ChannelAssignmentForm(Setup))
            {
                var detail = (ComboBox)form.Controls.Find("cmbDetail", true).Single();
                var list = (ListView)form.Controls.Find("lvChannelAssignment", true).Single();
                // Returns each group's header and item count after choosing the detail entry at
                // the given index.
                Func<int, List<string>> groupsOf = index =>
                {
                    // As the user commits a choice of the detail.
                    detail.SelectedIndex = index;
                    // Setting SelectedIndex from code raises SelectedIndexChanged but not
                    // SelectionChangeCommitted, so the protected OnSelectionChangeCommitted is
                    // invoked directly to run the form's regrouping.
                    typeof(ComboBox).GetMethod("OnSelectionChangeCommitted", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(detail, new object[] { EventArgs.Empty });
                    return list.Groups.Cast<ListViewGroup>().Select(g => g.Header + ":" + g.Items.Count).ToList();
                };

                // Mainframe, recorder and six channels of the inverter; mainframe, recorder and two channels of the motor.
                Assert.Equal(new[] { inverter.Name + ":8", motor.Name + ":4" }, groupsOf(1));
                // Grouping by connector uses "block.output" as the header, and the counts are the
                // same as when grouping by component.
                Assert.Equal(new[] { inverter.Name + "." + inverter.Outputs[1].Name + ":8", motor.Name + "." + motor.Outputs[0].Name + ":4" }, groupsOf(2));
                // Index 0 shows the list without groups.
                Assert.Empty(groupsOf(0));
                // Without groups, the shared mainframe and recorder rows appear once: 2 + 6 + 2 =
                // 10 rows. The two groups together held 8 + 4 = 12.
                Assert.Equal(2 + 6 + 2, list.Items.Count);
            }
        }

        [Fact]
        public void TheZeroBalanceZeroesAndUndoesTheTorqueTransducerOfTheSetup()
        {
            IPWBlock motor = Setup.Diagram.Blocks.Last();
            AssignFirstChannels(motor.Outputs[0]);
            // This is the value that zeroing is expected to take into ZeroOffset.
            _torque.ElectricalValue = 0.25;
            // Zeroing is offered while the acquisition runs.
            Setup.PowerWizardHardwareManager.AcquisitionState = PWAcquisitionState.Running;

            using (var form = new ZeroBalanceTorqueShuntForm())
            {
                form.InitSettings(Setup.PowerWizardHardwareManager);
                // Show followed by DoEvents lets the form process its pending load and paint
                // messages before its controls are read.
                form.Show();
                Application.DoEvents();
                var transducers = (ComboBox)form.Controls.Find("cmbTransducer", true).Single();
                // The motor's configuration brings exactly one torque transducer, T01, wrapped for
                // the combo box.
                Assert.Equal("T01", ((ZeroChannelWrapper)Assert.Single(transducers.Items.Cast<object>())).Channel.Name);

                ((Button)form.Controls.Find("btnZero", true).Single()).PerformClick();
                // Zeroing takes the channel's present electrical value of 0.25 as its offset.
                Assert.Equal(0.25, _torque.ZeroOffset);
                ((Button)form.Controls.Find("btnUndoZero", true).Single()).PerformClick();
                // Undo returns the offset to 0.
                Assert.Equal(0, _torque.ZeroOffset);
            }
        }

        [Fact]
        public void TheZeroBalanceOffersItsButtonsOnlyWhileTheAcquisitionRunsAndTheShuntForATorqueTransducer()
        {
            AssignFirstChannels(Setup.Diagram.Blocks.Last().Outputs[0]);
            IPWHardwareManager hardware = Setup.PowerWizardHardwareManager;
            hardware.AcquisitionState = PWAcquisitionState.Running;

            using (var form = new ZeroBalanceTorqueShuntForm())
            {
                form.InitSettings(hardware);
                form.Show();
                Application.DoEvents();
                // Looks up a control by name anywhere in the form and reports whether it is
                // enabled.
                Func<string, bool> enabled = name => form.Controls.Find(name, true).Single().Enabled;
                Assert.True(enabled("btnZero") && enabled("btnUndoZero") && enabled("btnShuntNow"));
                // A single transducer leaves nothing to choose.
                Assert.False(enabled("cmbTransducer"));

                // After DoEvents the form has handled the state change; the next assert checks
                // that the form left the state at Paused.
                hardware.AcquisitionState = PWAcquisitionState.Paused;
                Application.DoEvents();
                Assert.Equal(PWAcquisitionState.Paused, hardware.AcquisitionState);
                Assert.False(enabled("btnZero") || enabled("btnUndoZero") || enabled("btnShuntNow"));

                hardware.AcquisitionState = PWAcquisitionState.Running;
                Application.DoEvents();
                // Returning to Running enables zeroing and the shunt again.
                Assert.True(enabled("btnZero") && enabled("btnShuntNow"));
            }
        }

        [Fact]
        public void TheSetpointsSelectionHandsTheChosenOpenSetToItsCaller()
        {
            ISetpointsCollectionManager manager = SetpointsCollectionManager.Instance;
            // A folder with a new GUID per run, deleted with its files in the finally block.
            string folder = Path.Combine(Path.GetTempPath(), "SetupDialogTests_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // Cleanup runs before and after the test, so sets opened elsewhere in the shared
            // manager do not count.
            manager.Cleanup();
            try
            {
                foreach (string reference in new[] { "Bench", "Alpha" })
                {
                    string fileName = Path.Combine(folder, reference + ".csv");
                    // A minimal CSV with a time column and one speed column holding a single row.
                    File.WriteAllText(fileName, "time,Speed (RPM)\n1,100\n");
                    manager.Open(fileName, reference, false);
                }

                // As the Close setpoint collections menu does: pick from the open sets, close the one picked.
                using (var form = new SetpointsSelectionForm("Close", manager.Setpoints))
                {
                    // The form starts on Alpha, although Alpha was opened second.
                    Assert.Equal("Alpha.ePowerSuite", form.SelectedItem.Identifier);
                    ((ComboBox)form.Controls.Find("cmbSetpoints", true).Single()).SelectedIndex = 1;
                    form.SelectedItem.Close();
                }

                Assert.Equal("Alpha.ePowerSuite", Assert.Single(manager.Setpoints).Identifier);
            }
            finally
            {
                manager.Cleanup();
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void TheOptionalAnalysisDefaultsPageTakesUpAndKeepsADefaultChangedWhileItIsOpen()
        {
            // Preferences is a single shared instance; the previous defaults are restored in the
            // finally block.
            Perception.PowerWizard.Data.Preferences preferences = Perception.PowerWizard.Data.Preferences.Instance;
            List<PWOptionalFormulas> previous = preferences.OptionalFormulasDefault;
            try
            {
                // The page opens on an empty list, so its space-vector box starts unchecked.
                preferences.OptionalFormulasDefault = new List<PWOptionalFormulas>();
                using (var page = new OptionalAnalysisPreferencesSettings())
                {
                    // This change is made after the page exists: the box must follow it, and Apply
                    // must keep the new list rather than write back the empty one.
                    preferences.OptionalFormulasDefault = new List<PWOptionalFormulas> { PWOptionalFormulas.SpaceVectors };
                    Assert.True(((CheckBox)page.Controls.Find("cbFormulaSpaceVectors", true).Single()).Checked);
                    page.Apply();
                    Assert.Equal(new[] { PWOptionalFormulas.SpaceVectors }, preferences.OptionalFormulasDefault.ToArray());
                }
            }
            finally
            {
                preferences.OptionalFormulasDefault = previous;
            }
        }
    
        [Fact]
        public void TheOffsetAngleSetupTakesTheThreePhasePointAndTheSpeedChannelsAngleIntoTheRoutinesFormulasAndGoesToTheRoutine()
        {
            // The action does nothing, because reaching the routine's page is the whole check.
            GoToTheOffsetAngleRoutine((form, speed) => { });
        }

        [Fact]
        public void ACancelledOffsetAngleMeasurementGivesTheSpeedChannelItsOffsetBack()
        {
            GoToTheOffsetAngleRoutine((form, speed) =>
            {
                // Changes the offset after the setup page so that the cancel path has a value it
                // must restore.
                speed.ReferencePulseAngleOffset = 12.5;
                // The measuring step is modal: the guard closes it as its Cancel button does.
                ((Button)form.Controls.Find("btnStartRoutine", true).Single()).PerformClick();
                // The guard timer closed the modal measuring step, and the offset is back to 12.5
                // afterwards.
                Assert.Equal(12.5, speed.ReferencePulseAngleOffset);
            });
        }

        /// <summary>
        /// Takes the offset angle dialog of a Mains_Star setup to the routine's page and hands it to the caller there.
        /// </summary>
        void GoToTheOffsetAngleRoutine(Action<OffsetAngleForm, IPWDigitalSpeedChannel> atTheRoutine)
        {
            // The recorder, the program, the formula database and a formula sheet are all global;
            // each is changed here and put back in the finally block, except the cleared formulas.
            CtrlGroup groupAll = CtrlAcquisitionSystemFactory.Create().Groups.GroupAll;
            groupAll.Recorders.Add(_recorder);
            IProgram oldProgram = ProgramProvider.Program;
            ProgramProvider.Program = new TestProgram(UserMode.Normal);
            // Cleared so that the formulas looked up below can only come from this dialog.
            FormulaDB.Instance.Formulas.Clear();
            ISheet formulaSheet = SheetManager.Instance.Create(typeof(FormulaSheet));
            // A message box the dialog shows is noted and closed, so that a refused step cannot hold the test.
            var messages = new List<string>();
            // A WinForms timer ticks on the UI thread through any running message loop, including
            // the loop of a modal box, so it can close that box.
            var guard = new Timer { Interval = 200 };
            guard.Tick += (s, e) =>
            {
                // The list is copied before closing, because closing a form changes
                // Application.OpenForms while it would be enumerated.
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                {
                    messages.Add(box.Text);
                    box.Close();
                }
            };
            try
            {
                using (var mainsStar = new PowerWizardSetup(PWTemplateType.Mains_Star))
                {
                    IPWSetup setup = mainsStar;
                    TemplateHelper.CreateDiagram(PWTemplateType.Mains_Star, setup);
                    IPWMeasurementPoint inverterOutput = setup.Diagram.Blocks[0].Outputs[0].MeasurementPoint;
                    // The inverter's connector gets channels, so the dialog has a three-phase
                    // point with voltage channels to offer.
                    AssignFirstChannels(inverterOutput.Parent);
                    IPWMeasurementMethod mechanical = AssignFirstChannels(setup.Diagram.Blocks[1].Outputs[0]);
                    var configSetup = (IPWMechanicalConfigSetup)mechanical.ConfigSetup;
                    // Single requires exactly one digital speed channel in the mechanical
                    // configuration.
                    var speed = (IPWDigitalSpeedChannel)configSetup.ConfigSetupInfo.Channels.Single(c => c is IPWDigitalSpeedChannel);
                    // Reading the reference pulse is what lets the dialog pass its mode check and
                    // reach the routine's page.
                    speed.UseReferencePulse = true;

                    // As the digital speed channel's properties open it: the setup, the mechanical configuration, its speed channel.
                    using (var form = new OffsetAngleForm(setup, configSetup, speed))
                    {
                        form.Show();
                        // The guard starts after Show and keeps ticking until it is disposed in
                        // the finally block.
                        guard.Start();
                        var next = (Button)form.Controls.Find("btnNext", true).Single();
                        next.PerformClick();
                        Application.DoEvents();
                        // The first Next must not raise a message box.
                        Assert.Empty(messages);

                        // The setup page: the three-phase point, the speed channel's angle signal, the machine's pole pairs.
                        var page = (OffsetAngleSetupControl)form.Controls.Find("offsetAngleSetupControl", true).Single();
                        Assert.True(page.Visible);
                        // The page preselects the inverter's point itself.
                        Assert.Same(inverterOutput, page.SelectedConnector);
                        // The angle signal is the mechanical point's identifier with the prefix
                        // "Active.ePowerGroup.A." and the suffix ".y".
                        Assert.Equal("Active.ePowerGroup.A." + mechanical.MeasurementPoint.Identifier + ".y", page.YMech);
                        // At least one pole pair is shown: a configuration with 0 pole pairs gives
                        // 1.
                        Assert.Equal(Math.Max(1, configSetup.NrPolePairs), page.PolePairs);

                        // Next writes the routine's formulas on the point's voltage channels.
                        next.PerformClick();
                        Application.DoEvents();
                        // The first voltage channel of the inverter point; its qualified user name
                        // must appear in the routine's first voltage formula.
                        IPWChannel u1 = inverterOutput.MeasurementMethod.ConfigSetup.ConfigSetupInfo.GetChannels(PWChannelType.Voltage)[0];
                        Assert.Contains("Active.ePowerGroup.A." + u1.UserName, FormulaDB.Instance.Formulas["tmpx_u_p1"].Expression);
                        // The routine's mechanical angle formula is exactly the angle signal shown
                        // on the page.
                        Assert.Equal(page.YMech, FormulaDB.Instance.Formulas["tmpx_γ_mech"].Expression);
                        // The speed channel reads its reference pulse: past the mode check, the routine's page.
                        Assert.Empty(messages);
                        Assert.True(form.Controls.Find("btnStartRoutine", true).Single().Visible);
                        atTheRoutine(form, speed);
                        // The form is closed before the using block disposes it.
                        form.Close();
                    }
                }
            }
            finally
            {
                // Disposed first, so no tick can close a dialog once cleanup has started.
                guard.Dispose();
                SheetManager.Instance.Destroy(formulaSheet);
                ProgramProvider.Program = oldProgram;
                groupAll.Recorders.Remove(_recorder);
            }
        }

        [Fact]
        public void ATemplatesVoltageChannelInUseGivesWayToTheNextVoltageChannelOfTheRecorder()
        {
            // As the template's forced assignment asks for a recorder's voltage channel: on this recorder they sit in the upper half.
            Func<IPWChannel> voltage = () => (IPWChannel)typeof(TemplateHelper).GetMethod("GetVoltageChannel", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).Invoke(null, new object[] { Setup, 0, 0 });
            // Calls the private static GetVoltageChannel with the setup and two zeros, as the
            // template's forced assignment does.
            IPWChannel preferred = voltage();
            // A04 is the first voltage channel this recorder offers.
            Assert.Equal("A04", preferred.Name);

            // Giving A04 a configuration puts it in use.
            preferred.Setup = AssignFirstChannels(Setup.Diagram.Blocks.Last().Outputs[0]).ConfigSetup;
            // The null-conditional makes a missing channel fail the assertion as null instead of
            // throwing.
            Assert.Equal("A05", voltage()?.Name);
        }
    }
}
