/*
 * Binds a multiline text box to the comment of the attached setup's comment handler. The comment
 * is copied in on SetupControl and each edit is written back; without a handler the box is empty
 * and disabled.
 */
using System;
using System.Windows.Forms;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard
{
    /// <summary>
    /// Task panel with the setup's comment: the text box edits the comment of the attached setup.
    /// </summary>
    internal class CommentControl : UserControl
    {
        readonly TextBox _textBox = new TextBox { Multiline = true, Dock = DockStyle.Fill, ScrollBars = ScrollBars.Vertical };
        IPWCommentHandler _commentHandler;

        public CommentControl()
        {
            Controls.Add(_textBox);
            _textBox.TextChanged += OnTextChanged;
            SetupControl(null);
        }

        internal void SetupControl(IPWSetup powerWizardSetup)
        {
            // Cleared first so that the TextChanged raised by loading the text does not write it
            // into any handler.
            _commentHandler = null;
            _textBox.Text = powerWizardSetup?.PowerWizardCommentHandler?.Comment ?? string.Empty;
            _commentHandler = powerWizardSetup?.PowerWizardCommentHandler;
            _textBox.Enabled = _commentHandler != null;
        }

        void OnTextChanged(object sender, EventArgs e)
        {
            // Skips the write when the handler already holds this text.
            if (_commentHandler != null && _commentHandler.Comment != _textBox.Text)
            {
                _commentHandler.Comment = _textBox.Text;
            }
        }
    }
}
