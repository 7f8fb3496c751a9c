using System;
using System.Windows.Forms;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard
{
    /// <summary>
    /// Task panel that switches the setpoint manager (writing the setpoint file) on and off and
    /// shows the folder the file is written to.
    /// </summary>
    internal class SetpointFileControl : UserControl
    {
        readonly CheckBox _checkBoxEnabled = new CheckBox { Dock = DockStyle.Top, AutoSize = true };
        readonly Label _labelFolder = new Label { Dock = DockStyle.Top, AutoEllipsis = true };

        public SetpointFileControl()
        {
            _checkBoxEnabled.Text = "Setpoint file";
            Controls.Add(_labelFolder);
            Controls.Add(_checkBoxEnabled);
            _checkBoxEnabled.CheckedChanged += OnCheckedChanged;
            SetupControl(null);
        }

        /// <summary>
        /// Whether the setpoint manager writes the setpoint file.
        /// </summary>
        internal bool SetpointManagerEnabled
        {
            get { return SetpointManager.Instance.Enabled; }
            set
            {
                SetpointManager.Instance.Enabled = value;
                _checkBoxEnabled.Checked = value;
            }
        }

        internal void SetupControl(IPWSetup powerWizardSetup)
        {
            _checkBoxEnabled.Checked = SetpointManager.Instance.Enabled;
            _labelFolder.Text = SetpointManager.Instance.SetpointsFileFolder;
            _checkBoxEnabled.Enabled = powerWizardSetup != null;
        }

        void OnCheckedChanged(object sender, EventArgs e)
        {
            if (SetpointManager.Instance.Enabled != _checkBoxEnabled.Checked)
            {
                SetpointManager.Instance.Enabled = _checkBoxEnabled.Checked;
            }
        }
    }
}
