/*
 * Builds a fixed-size dialog with a text label and an OK button, adding Cancel to its right when
 * asked. OK and Cancel close the dialog with their DialogResult and are bound to Enter and Escape.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Perception.Dialogs
{
    /// <summary>A dialog showing a text, with OK (and Cancel when asked for); the base of the program's small dialogs.</summary>
    public class SimpleDialog : Form
    {
        private readonly Label _text = new Label();

        public SimpleDialog(string title, string text, bool withCancel = false)
        {
            Text = title;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ClientSize = new Size(380, 140);
            _text.Text = text;
            _text.Location = new Point(12, 12);
            _text.Size = new Size(356, 80);
            Controls.Add(_text);
            // Without Cancel, OK takes the right-hand spot at x 290. With Cancel, OK moves left to
            // 200 and Cancel takes 290.
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(withCancel ? 200 : 290, 104), Size = new Size(80, 26) };
            Controls.Add(ok);
            AcceptButton = ok;
            if (withCancel)
            {
                var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(290, 104), Size = new Size(80, 26) };
                Controls.Add(cancel);
                CancelButton = cancel;
            }
        }

        /// <summary>The text the dialog shows.</summary>
        public string Message
        {
            // Reads and writes the label directly, so setting Message after construction changes
            // the text shown.
            get { return _text.Text; }
            set { _text.Text = value; }
        }
    }
}
