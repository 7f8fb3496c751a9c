using System;
using System.Windows.Forms;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard
{
    /// <summary>
    /// Property page of a diagram block: its name, and a button deleting the block (with its
    /// connectors and what links to them) from the diagram.
    /// </summary>
    internal class BlockProperties : UserControl
    {
        readonly TextBox _textBoxName = new TextBox { Dock = DockStyle.Top };
        readonly Button _buttonDelete = new Button { Dock = DockStyle.Top, Text = "Delete" };
        IPWBlock _block;
        IPWSetup _powerWizardSetup;
        Canvas _canvas;

        public BlockProperties()
        {
            // With Dock Top the control added last sits on top, so the name box shows above the
            // Delete button.
            Controls.Add(_buttonDelete);
            Controls.Add(_textBoxName);
            Height = _textBoxName.Height + _buttonDelete.Height;
            _textBoxName.Validated += OnNameValidated;
            _buttonDelete.Click += OnDeleteClick;
        }

        internal void SetupControl(IPWBlock block, IPWSetup powerWizardSetup, PowerWizardUserControl powerWizardUserControl, Canvas canvas)
        {
            _block = block;
            _powerWizardSetup = powerWizardSetup;
            _canvas = canvas;
            _textBoxName.Text = block?.Name ?? string.Empty;
            // Without a block or a setup both controls are disabled, so neither handler can act.
            _textBoxName.Enabled = _buttonDelete.Enabled = block != null && powerWizardSetup != null;
        }

        void OnNameValidated(object sender, EventArgs e)
        {
            // Blank and unchanged names are ignored.
            if (_block != null && !string.IsNullOrWhiteSpace(_textBoxName.Text) && _block.Name != _textBoxName.Text)
            {
                _block.Name = _textBoxName.Text;
                // Shows the name the block holds after the assignment.
                _textBoxName.Text = _block.Name;
                _canvas?.Invalidate();
            }
        }

        void OnDeleteClick(object sender, EventArgs e)
        {
            if (_block != null && BlockHelper.DeleteBlock(this, _block, _powerWizardSetup, _canvas))
            {
                // After a successful delete the page clears and disables itself, so no edit can
                // reach the deleted block.
                SetupControl(null, null, null, null);
            }
        }
    }
}
