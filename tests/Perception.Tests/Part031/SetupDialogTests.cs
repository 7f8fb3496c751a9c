using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Perception.ILO.Engine;
using Perception.PowerWizard;
using Perception.PowerWizard.Controls;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Interfaces;
using Perception.SetpointData;
using Perception.SetpointData.Interfaces;
using Perception.Sheets.PowerWizard;
using Perception.Tests.Part005;
using Xunit;

namespace Perception.Tests.Part031
{
    /// <summary>
    /// The setup dialogs of the setup editor, opened on a setup made from a template whose channels come from a mainframe
    /// of the engine stand-in.
    /// </summary>
    public class SetupDialogTests : IDisposable
    {
        const PWTemplateType Template = PWTemplateType.Dual_Inverter_Parallel_Star;

        readonly GHSEngineFixture _engine = new GHSEngineFixture();
        readonly CtrlTimerCounterChannel _torque;
        readonly PowerWizardSetup _powerWizardSetup;

        public SetupDialogTests()
        {
            CtrlMainFrame mainFrame = _engine.AddMainframe("GHS-7001");
            CtrlRecorder recorder = mainFrame.Recorders.Add("A");
            recorder.RecorderPartNumberEnum = CtrlRecorderPartNumberType.PN_M003;
            for (int n = 1; n <= 6; n++)
                recorder.Channels.Add("A0" + n).AmplifierType = PerceptionCommon.AmplifierType.AmplifierType_V;
            _torque = recorder.TimerCounterChannels.Add("T01");
            recorder.TimerCounterChannels.Add("T02");
            CtrlEventChannel events = recorder.EventChannels.Add("Events");
            for (int n = 1; n <= 12; n++)
                events.EventBits.Add("E" + n);

            _powerWizardSetup = new PowerWizardSetup(Template);
            TemplateHelper.CreateDiagram(Template, Setup);
        }

        IPWSetup Setup => _powerWizardSetup;

        public void Dispose()
        {
            Setup.PowerWizardHardwareManager.AcquisitionState = PWAcquisitionState.Idle;
            _powerWizardSetup.Dispose();
            _engine.Dispose();
        }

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
            IReadOnlyList<IPWChannel> channels = AssignFirstChannels(inverter.Outputs[1]).ConfigSetup.ConfigSetupInfo.Channels;

            using (var form = new ChannelAssignmentForm(Setup))
            {
                var list = (ListView)form.Controls.Find("lvChannelAssignment", true).Single();
                var rows = list.Items.Cast<ListViewItem>().Select(i => string.Join("|", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text))).ToList();

                var expected = new List<string> { "GHS-7001", "     A" };
                expected.AddRange(channels.OrderBy(c => c.Name).Select(c => "          " + c.Name + "|" + c.UserName + "||"));
                Assert.Equal(6, channels.Count);
                Assert.Equal(expected, rows);
            }
        }

        [Fact]
        public void TheZeroBalanceZeroesAndUndoesTheTorqueTransducerOfTheSetup()
        {
            IPWBlock motor = Setup.Diagram.Blocks.Last();
            AssignFirstChannels(motor.Outputs[0]);
            _torque.ElectricalValue = 0.25;
            // Zeroing is offered while the acquisition runs.
            Setup.PowerWizardHardwareManager.AcquisitionState = PWAcquisitionState.Running;

            using (var form = new ZeroBalanceTorqueShuntForm())
            {
                form.InitSettings(Setup.PowerWizardHardwareManager);
                form.Show();
                Application.DoEvents();
                var transducers = (ComboBox)form.Controls.Find("cmbTransducer", true).Single();
                Assert.Equal("T01", ((ZeroChannelWrapper)Assert.Single(transducers.Items.Cast<object>())).Channel.Name);

                ((Button)form.Controls.Find("btnZero", true).Single()).PerformClick();
                Assert.Equal(0.25, _torque.ZeroOffset);
                ((Button)form.Controls.Find("btnUndoZero", true).Single()).PerformClick();
                Assert.Equal(0, _torque.ZeroOffset);
            }
        }

        [Fact]
        public void TheSetpointsSelectionHandsTheChosenOpenSetToItsCaller()
        {
            ISetpointsCollectionManager manager = SetpointsCollectionManager.Instance;
            string folder = Path.Combine(Path.GetTempPath(), "Part031_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            manager.Cleanup();
            try
            {
                foreach (string reference in new[] { "Bench", "Alpha" })
                {
                    string fileName = Path.Combine(folder, reference + ".csv");
                    File.WriteAllText(fileName, "time,Speed (RPM)\n1,100\n");
                    manager.Open(fileName, reference, false);
                }

                // As the Close setpoint collections menu does: pick from the open sets, close the one picked.
                using (var form = new SetpointsSelectionForm("Close", manager.Setpoints))
                {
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
    }
}
