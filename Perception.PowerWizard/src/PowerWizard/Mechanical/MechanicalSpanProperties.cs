/*
 * An editor for the speed and torque spans of a mechanical configuration, each with an auto-range
 * switch. SetupControl fills the controls with _filling set and the configuration detached, then
 * attaches it. Any later change writes both auto-range flags, plus the span of each quantity not
 * on auto-range. UpdateEnabled greys out a span box whose quantity is on auto-range, and every
 * control when there is no configuration.
 */
using System;
using System.Windows.Forms;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard
{
    /// <summary>
    /// Speed and torque span of a mechanical configuration, each set by hand or by auto-range.
    /// </summary>
    internal class MechanicalSpanProperties : UserControl
    {
        readonly CheckBox _autoSpeed = new CheckBox { AutoSize = true, Text = "Auto-range speed" };
        readonly NumericUpDown _speedSpan = new NumericUpDown { DecimalPlaces = 1, Maximum = 1000000 };
        readonly CheckBox _autoTorque = new CheckBox { AutoSize = true, Text = "Auto-range torque" };
        readonly NumericUpDown _torqueSpan = new NumericUpDown { DecimalPlaces = 1, Maximum = 1000000 };
        IPWMechanicalConfigSetup _configSetup;
        bool _filling;

        public MechanicalSpanProperties()
        {
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoSize = true };
            table.Controls.AddRange(new Control[] { _autoSpeed, _speedSpan, _autoTorque, _torqueSpan });
            Controls.Add(table);
            AutoSize = true;
            _autoSpeed.CheckedChanged += OnChanged;
            _speedSpan.ValueChanged += OnChanged;
            _autoTorque.CheckedChanged += OnChanged;
            _torqueSpan.ValueChanged += OnChanged;
        }

        internal void SetupControl(IPWMechanicalConfigSetup mechanicalConfigSetup)
        {
            _configSetup = null;
            _filling = true;
            _autoSpeed.Checked = mechanicalConfigSetup?.AutoRangeEnabled_Speed ?? false;
            // Spans are clamped into the box's range before being shown, because a NumericUpDown
            // throws when Value lies outside Minimum to Maximum.
            _speedSpan.Value = Clamp(_speedSpan, mechanicalConfigSetup?.SpeedSpan ?? 0);
            _autoTorque.Checked = mechanicalConfigSetup?.AutoRangeEnabled_Torque ?? false;
            _torqueSpan.Value = Clamp(_torqueSpan, mechanicalConfigSetup?.TorqueSpan ?? 0);
            _filling = false;
            _configSetup = mechanicalConfigSetup;
            // Called after the configuration is attached, because the enabled states depend on it.
            UpdateEnabled();
        }

        /// <summary>
        /// With Minimum 0 and Maximum 1000000, a span of 2500000 shows as 1000000 and -5 shows as
        /// 0.
        /// </summary>
        internal static decimal Clamp(NumericUpDown numeric, double value) => Math.Max(numeric.Minimum, Math.Min(numeric.Maximum, (decimal)value));

        void UpdateEnabled()
        {
            _autoSpeed.Enabled = _autoTorque.Enabled = _configSetup != null;
            _speedSpan.Enabled = _configSetup != null && !_autoSpeed.Checked;
            _torqueSpan.Enabled = _configSetup != null && !_autoTorque.Checked;
        }

        void OnChanged(object sender, EventArgs e)
        {
            if (_filling || _configSetup == null)
            {
                return;
            }

            _configSetup.AutoRangeEnabled_Speed = _autoSpeed.Checked;
            _configSetup.AutoRangeEnabled_Torque = _autoTorque.Checked;
            // A span on auto-range is not written, so the value in its box does not reach the
            // configuration.
            if (!_autoSpeed.Checked)
            {
                _configSetup.SpeedSpan = (double)_speedSpan.Value;
            }
            if (!_autoTorque.Checked)
            {
                _configSetup.TorqueSpan = (double)_torqueSpan.Value;
            }
            UpdateEnabled();
        }
    }
}
