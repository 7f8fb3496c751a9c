/*
 * Shows and edits two cycle settings of the attached setup, a use-cycles flag and a cycle count.
 * Both values are written back whenever either control changes. With no setup, the controls show
 * unchecked and 1 and are disabled.
 */
using System;
using System.Windows.Forms;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard
{
    /// <summary>
    /// Task panel with the setup's acquisition cycle settings: whether the acquisition is cut into
    /// a number of cycles, and how many.
    /// </summary>
    internal class SettingsControl : UserControl
    {
        readonly CheckBox _checkBoxUseCycles = new CheckBox { Dock = DockStyle.Top, AutoSize = true, Text = "Acquisition cycles" };
        readonly NumericUpDown _numericCycles = new NumericUpDown { Dock = DockStyle.Top, Minimum = 1, Maximum = 100000 };
        IPWSetup _powerWizardSetup;

        public SettingsControl()
        {
            Controls.Add(_numericCycles);
            Controls.Add(_checkBoxUseCycles);
            _checkBoxUseCycles.CheckedChanged += OnValueChanged;
            _numericCycles.ValueChanged += OnValueChanged;
            SetupControl(null);
        }

        internal void SetupControl(IPWSetup powerWizardSetup)
        {
            // Detached while the controls are loaded, so the change events they raise return early
            // and do not write half-loaded values into the new setup.
            _powerWizardSetup = null;
            _checkBoxUseCycles.Checked = powerWizardSetup?.UseAcquisitionCycleSetup ?? false;
            // Clamped to 1..100000 because NumericUpDown throws for values outside its range. A
            // stored 0, or a missing setup, shows as 1 without being written back.
            _numericCycles.Value = Math.Max(_numericCycles.Minimum, Math.Min(_numericCycles.Maximum, powerWizardSetup?.AcquisitionNrOfCycles ?? 1));
            _checkBoxUseCycles.Enabled = _numericCycles.Enabled = powerWizardSetup != null;
            _powerWizardSetup = powerWizardSetup;
        }

        void OnValueChanged(object sender, EventArgs e)
        {
            if (_powerWizardSetup == null)
            {
                return;
            }

            // Both values are written on any change, so each always mirrors the controls.
            _powerWizardSetup.UseAcquisitionCycleSetup = _checkBoxUseCycles.Checked;
            _powerWizardSetup.AcquisitionNrOfCycles = (int)_numericCycles.Value;
        }
    }
}
