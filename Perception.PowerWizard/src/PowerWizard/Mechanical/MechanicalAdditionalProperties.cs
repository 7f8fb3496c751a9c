/*
 * An editor for the minimum pulse width of the speed and torque inputs of a mechanical
 * configuration. Each box offers every PWMinimumPulseWidth value. SetupControl shows a
 * configuration's values, and after that every selection change writes both boxes back to it. A
 * null configuration leaves both boxes disabled.
 */
using System;
using System.Windows.Forms;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard
{
    /// <summary>
    /// The minimum pulse width of the digital speed and torque inputs of a mechanical
    /// configuration.
    /// </summary>
    internal class MechanicalAdditionalProperties : UserControl
    {
        readonly ComboBox _speedPulseWidth = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        readonly ComboBox _torquePulseWidth = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        IPWMechanicalConfigSetup _configSetup;
        /// <summary>
        /// True while SetupControl sets the boxes, so the SelectedIndexChanged events it triggers
        /// write nothing back.
        /// </summary>
        bool _filling;

        public MechanicalAdditionalProperties()
        {
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoSize = true };
            table.Controls.Add(new Label { Text = "Speed minimum pulse width", AutoSize = true });
            table.Controls.Add(_speedPulseWidth);
            table.Controls.Add(new Label { Text = "Torque minimum pulse width", AutoSize = true });
            table.Controls.Add(_torquePulseWidth);
            Controls.Add(table);
            AutoSize = true;
            foreach (PWMinimumPulseWidth width in Enum.GetValues(typeof(PWMinimumPulseWidth)))
            {
                _speedPulseWidth.Items.Add(width);
                _torquePulseWidth.Items.Add(width);
            }
            _speedPulseWidth.SelectedIndexChanged += OnChanged;
            _torquePulseWidth.SelectedIndexChanged += OnChanged;
        }

        internal void SetupControl(IPWMechanicalConfigSetup mechanicalConfigSetup, IPWSetup powerWizardSetup)
        {
            // The configuration is detached first and attached only after filling, a second guard
            // against shown values being written into the old or new configuration. A null
            // configuration gives a null SelectedItem, which leaves the boxes empty.
            _configSetup = null;
            _filling = true;
            _speedPulseWidth.SelectedItem = mechanicalConfigSetup?.SpeedMinimumPulseWidth;
            _torquePulseWidth.SelectedItem = mechanicalConfigSetup?.TorqueMinimumPulseWidth;
            _speedPulseWidth.Enabled = _torquePulseWidth.Enabled = mechanicalConfigSetup != null;
            _filling = false;
            _configSetup = mechanicalConfigSetup;
        }

        void OnChanged(object sender, EventArgs e)
        {
            if (_filling || _configSetup == null)
            {
                return;
            }

            // The type patterns skip a box with no selection, leaving that configuration value
            // unchanged.
            if (_speedPulseWidth.SelectedItem is PWMinimumPulseWidth speedWidth)
            {
                _configSetup.SpeedMinimumPulseWidth = speedWidth;
            }
            if (_torquePulseWidth.SelectedItem is PWMinimumPulseWidth torqueWidth)
            {
                _configSetup.TorqueMinimumPulseWidth = torqueWidth;
            }
        }
    }
}
