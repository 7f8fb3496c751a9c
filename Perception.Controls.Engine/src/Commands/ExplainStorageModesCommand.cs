/*
 * Shows a modal window that explains the storage modes. Each Execute builds a new form whose
 * top-down flow panel holds the picture with the explanatory text under it. The form sizes itself
 * to its contents and is disposed when the dialog closes. CanExecute is always true.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Input;
using Perception.Controls.Engine.Properties;

namespace Perception.Controls.Engine.Commands
{
    /// <summary>Shows the picture that explains the storage modes, with its explanation.</summary>
    public class ExplainStorageModesCommand : ICommand
    {
        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            using (var form = new Form())
            {
                Image picture = Resources.StorageModesExplained;
                form.Text = Resources.IDS_STARTDATARECORDING_CAPTION;
                form.StartPosition = FormStartPosition.CenterParent;
                form.AutoSize = true;
                form.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                var layout = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true };
                layout.Controls.Add(new PictureBox { Image = picture, SizeMode = PictureBoxSizeMode.AutoSize });
                // Text wraps at the wider of 400 pixels and the picture, and height 0 leaves its
                // height unbounded. A 600-pixel picture gives 600, a 300-pixel one gives 400.
                layout.Controls.Add(new Label { Text = Resources.IDS_STARTDATARECORDING_EXPLAINED, MaximumSize = new Size(Math.Max(400, picture.Width), 0), AutoSize = true });
                form.Controls.Add(layout);
                form.ShowDialog(Form.ActiveForm);
            }
        }
    }
}
