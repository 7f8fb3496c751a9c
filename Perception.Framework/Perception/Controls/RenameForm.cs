/*
 * Fixed-size modal dialog with one text box and OK and Cancel buttons: the caller sets RenameText,
 * shows the form and reads RenameText back when the result is OK. Enter and Escape act as OK and
 * Cancel through AcceptButton and CancelButton.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Perception.Controls
{
    /// <summary>A small dialog asking for a new name (RenameText), under the caption given.</summary>
    public class RenameForm : Form
    {
        private readonly TextBox _name = new TextBox { Dock = DockStyle.Top };

        public RenameForm(string caption)
        {
            Text = caption;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ClientSize = new Size(320, 64);
            // Right-to-left flow puts the first button added, Cancel, at the right edge with OK to
            // its left.
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            // A button's DialogResult closes the modal form with that result, so no click handlers
            // are needed.
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            AcceptButton = ok;
            CancelButton = cancel;
            Controls.Add(_name);
            Controls.Add(buttons);
        }

        /// <summary>The name shown at first, and the one entered.</summary>
        public string RenameText
        {
            get { return _name.Text; }
            // Null becomes an empty box, so reading it back gives an empty string.
            set { _name.Text = value ?? string.Empty; }
        }
    }
}
