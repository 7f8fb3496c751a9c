/*
 * An editor for the speed and torque filters of a mechanical configuration: a check box switching
 * each filter and a list of that configuration's available cut-off frequencies. SetupControl fills
 * the controls with _filling set and the configuration detached, so the change events it causes
 * write nothing. After that, any change writes the shown state back. The check boxes are enabled
 * only when the configuration reports that filters can be disabled; the frequency lists are
 * enabled whenever there is a configuration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard
{
    /// <summary>
    /// The speed and torque filters of a mechanical configuration: on/off (where the hardware
    /// allows switching them off) and the cut-off frequency from the available ones.
    /// </summary>
    internal class MechanicalFilterProperties : UserControl
    {
        readonly CheckBox _speedEnabled = new CheckBox { AutoSize = true, Text = "Speed filter" };
        readonly ComboBox _speedFrequency = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        readonly CheckBox _torqueEnabled = new CheckBox { AutoSize = true, Text = "Torque filter" };
        readonly ComboBox _torqueFrequency = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        IPWMechanicalConfigSetup _configSetup;
        bool _filling;

        public MechanicalFilterProperties()
        {
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoSize = true };
            table.Controls.AddRange(new Control[] { _speedEnabled, _speedFrequency, _torqueEnabled, _torqueFrequency });
            Controls.Add(table);
            AutoSize = true;
            _speedEnabled.CheckedChanged += OnChanged;
            _speedFrequency.SelectedIndexChanged += OnChanged;
            _torqueEnabled.CheckedChanged += OnChanged;
            _torqueFrequency.SelectedIndexChanged += OnChanged;
        }

        internal void SetupControl(IPWMechanicalConfigSetup mechanicalConfigSetup, IPWSetup powerWizardSetup)
        {
            _configSetup = null;
            _filling = true;
            _speedEnabled.Checked = mechanicalConfigSetup?.SpeedFilterEnabled ?? false;
            Fill(_speedFrequency, mechanicalConfigSetup?.AvailableSpeedFilterFrequencies, mechanicalConfigSetup?.SpeedFilterFrequency);
            _torqueEnabled.Checked = mechanicalConfigSetup?.TorqueFilterEnabled ?? false;
            Fill(_torqueFrequency, mechanicalConfigSetup?.AvailableTorqueFilterFrequencies, mechanicalConfigSetup?.TorqueFilterFrequency);
            _speedEnabled.Enabled = _torqueEnabled.Enabled = mechanicalConfigSetup?.FilterCanBeDisabled ?? false;
            _speedFrequency.Enabled = _torqueFrequency.Enabled = mechanicalConfigSetup != null;
            _filling = false;
            _configSetup = mechanicalConfigSetup;
        }

        /// <summary>
        /// Rebuilds the list from the available frequencies, treating null as none. It selects the
        /// item exactly equal to current, so 1000.0 selects an item of 1000.0 but not one of 999.9.
        /// </summary>
        static void Fill(ComboBox comboBox, IReadOnlyList<double> frequencies, double? current)
        {
            comboBox.Items.Clear();
            foreach (double frequency in frequencies ?? new double[0])
            {
                comboBox.Items.Add(frequency);
            }
            comboBox.SelectedItem = comboBox.Items.OfType<double>().FirstOrDefault(f => current.HasValue && f.Equals(current.Value));
        }

        void OnChanged(object sender, EventArgs e)
        {
            if (_filling || _configSetup == null)
            {
                return;
            }

            // The enabled flags are written only when the configuration allows switching filters;
            // otherwise the check boxes only show its state.
            if (_configSetup.FilterCanBeDisabled)
            {
                _configSetup.SpeedFilterEnabled = _speedEnabled.Checked;
                _configSetup.TorqueFilterEnabled = _torqueEnabled.Checked;
            }
            // A list with no selection leaves that frequency unchanged.
            if (_speedFrequency.SelectedItem is double speedFrequency)
            {
                _configSetup.SpeedFilterFrequency = speedFrequency;
            }
            if (_torqueFrequency.SelectedItem is double torqueFrequency)
            {
                _configSetup.TorqueFilterFrequency = torqueFrequency;
            }
        }
    }
}
