/*
 * A properties dialog that holds one experiment path. The user can type the path into the text
 * box, or a browse button opens a file picker filtered to pNRF experiments that fills the box.
 * RecordingName reads and writes the box directly.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Perception.Scripting
{
    /// <summary>The properties of the "open experiment" script action: the experiment's file.</summary>
    internal class OpenExperimentActionDialog : Perception.Dialogs.SimpleDialog
    {
        private readonly TextBox _recording = new TextBox { Location = new Point(12, 40), Width = 300 };

        public OpenExperimentActionDialog() : base("Open experiment", "Experiment file:", true)
        {
            Controls.Add(_recording);
            var browse = new Button { Text = "...", Location = new Point(318, 38), Width = 40 };
            // The picked path replaces the text only when the picker returns OK, so cancelling
            // keeps what was typed. The picker is disposed after each click.
            browse.Click += (s, e) =>
            {
                using (var dialog = new OpenFileDialog { Filter = "Experiments (*.pNRF)|*.pNRF|All files (*.*)|*.*" })
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                        _recording.Text = dialog.FileName;
            };
            Controls.Add(browse);
        }

        public string RecordingName
        {
            get { return _recording.Text; }
            set { _recording.Text = value; }
        }
    }
}
