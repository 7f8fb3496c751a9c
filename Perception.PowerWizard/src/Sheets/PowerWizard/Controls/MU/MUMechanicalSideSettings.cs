/*
 * Presents one shaft side's torque range, parasitic loads, sharing flags and sensor accuracies as
 * label and control rows, each exposed as a property. SetMUSettings loads one side by indexing
 * per-side lists, taken from the user settings or else from the general settings. Missing entries
 * fall back to 0, empty text or true. Every control change, including those caused by loading,
 * raises PropertyChanged with the matching property name. The default-values box also locks or
 * unlocks the longitudinal, lateral and bending load fields.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Perception.MU.Interfaces;
using Perception.PowerWizard.Interfaces;

namespace Perception.Sheets.PowerWizard.Controls.MU
{
    /// <summary>
    /// Uncertainty hardware settings of one mechanical side (shaft): the torque working range,
    /// the parasitic loads on the torque sensor (or its default values), and the accuracy
    /// classes of the torque and speed sensors.
    /// </summary>
    public class MUMechanicalSideSettings : UserControl, INotifyPropertyChanged
    {
        readonly TableLayoutPanel _table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoSize = true };
        /// <summary>
        /// All numeric fields get the range -1,000,000 to 1,000,000 with two decimals from
        /// CreateNumeric.
        /// </summary>
        readonly NumericUpDown _minTorque = CreateNumeric();
        readonly NumericUpDown _maxTorque = CreateNumeric();
        readonly CheckBox _shareWorkRange = new CheckBox { AutoSize = true };
        readonly NumericUpDown _longitudinalForce = CreateNumeric();
        readonly NumericUpDown _lateralForce = CreateNumeric();
        readonly NumericUpDown _bendingTorque = CreateNumeric();
        readonly NumericUpDown _irregularStress = CreateNumeric();
        /// <summary>
        /// When checked, the load fields are disabled by UpdateParasiticLoadEnabled.
        /// </summary>
        readonly CheckBox _useDefaultValue = new CheckBox { AutoSize = true };
        readonly CheckBox _shareParasiticLoad = new CheckBox { AutoSize = true };
        /// <summary>
        /// Accuracy classes are free text, not numbers.
        /// </summary>
        readonly TextBox _torqueAccuracy = new TextBox();
        readonly TextBox _speedAccuracy = new TextBox();

        public event PropertyChangedEventHandler PropertyChanged;

        public MUMechanicalSideSettings()
        {
            Controls.Add(_table);
            AddRow("Min. torque", _minTorque, nameof(MinTorqueRange));
            AddRow("Max. torque", _maxTorque, nameof(MaxTorqueRange));
            AddRow("Share working range", _shareWorkRange, nameof(ShareWorkRange));
            AddRow("Longitudinal force", _longitudinalForce, nameof(LongitudinalForceMaxLoad));
            AddRow("Lateral force", _lateralForce, nameof(LateralForceMaxLoad));
            AddRow("Bending torque", _bendingTorque, nameof(BendingTorqueMaxLoad));
            AddRow("Irregular stress", _irregularStress, nameof(IrregularStress));
            AddRow("Use default values", _useDefaultValue, nameof(UseDefaultValue));
            AddRow("Share parasitic load", _shareParasiticLoad, nameof(ShareParasiticLoad));
            AddRow("Torque sensor accuracy", _torqueAccuracy, nameof(TorqueSensorAccuracy));
            AddRow("Speed sensor accuracy", _speedAccuracy, nameof(SpeedSensorAccuracy));
            // Added alongside the PropertyChanged handler that AddRow attaches, so toggling the
            // box both notifies listeners and relocks the load fields.
            _useDefaultValue.CheckedChanged += (s, e) => UpdateParasiticLoadEnabled();
        }

        static NumericUpDown CreateNumeric() => new NumericUpDown { DecimalPlaces = 2, Minimum = -1000000, Maximum = 1000000 };

        void AddRow(string text, Control control, string propertyName)
        {
            // With two columns, the label takes the first cell and the control the second, so each
            // AddRow call adds one row in call order.
            _table.Controls.Add(new Label { Text = text, AutoSize = true });
            _table.Controls.Add(control);
            // Picks the event to listen to by control type: the value for numeric fields, the
            // check state for boxes, and the text for the text boxes.
            switch (control)
            {
                case NumericUpDown numeric:
                    numeric.ValueChanged += (s, e) => OnPropertyChanged(propertyName);
                    break;
                case CheckBox checkBox:
                    checkBox.CheckedChanged += (s, e) => OnPropertyChanged(propertyName);
                    break;
                default:
                    control.TextChanged += (s, e) => OnPropertyChanged(propertyName);
                    break;
            }
        }

        static double Get(NumericUpDown numeric) => (double)numeric.Value;

        /// <summary>
        /// Clamps before assigning because NumericUpDown throws for values outside its range, so
        /// 2,500,000 is stored as 1,000,000.
        /// </summary>
        static void Set(NumericUpDown numeric, double value) => numeric.Value = Math.Max(numeric.Minimum, Math.Min(numeric.Maximum, (decimal)value));

        public double MinTorqueRange { get => Get(_minTorque); set => Set(_minTorque, value); }

        public double MaxTorqueRange { get => Get(_maxTorque); set => Set(_maxTorque, value); }

        public bool ShareWorkRange { get => _shareWorkRange.Checked; set => _shareWorkRange.Checked = value; }

        public double LongitudinalForceMaxLoad { get => Get(_longitudinalForce); set => Set(_longitudinalForce, value); }

        public double LateralForceMaxLoad { get => Get(_lateralForce); set => Set(_lateralForce, value); }

        public double BendingTorqueMaxLoad { get => Get(_bendingTorque); set => Set(_bendingTorque, value); }

        public double IrregularStress { get => Get(_irregularStress); set => Set(_irregularStress, value); }

        /// <summary>
        /// The parasitic loads are the sensor's default values (the load fields are then locked).
        /// </summary>
        public bool UseDefaultValue { get => _useDefaultValue.Checked; set => _useDefaultValue.Checked = value; }

        public bool ShareParasiticLoad { get => _shareParasiticLoad.Checked; set => _shareParasiticLoad.Checked = value; }

        /// <summary>
        /// Null is stored as empty text, so the getter does not return null.
        /// </summary>
        public string TorqueSensorAccuracy { get => _torqueAccuracy.Text; set => _torqueAccuracy.Text = value ?? string.Empty; }

        public string SpeedSensorAccuracy { get => _speedAccuracy.Text; set => _speedAccuracy.Text = value ?? string.Empty; }

        /// <summary>
        /// InvalidPowerWizardMeasurementParameter while the working range is empty or reversed.
        /// </summary>
        public MUErrors ValidMUUserSettings => MaxTorqueRange <= MinTorqueRange ? MUErrors.InvalidPowerWizardMeasurementParameter : MUErrors.NoError;

        /// <summary>
        /// Shows the values of side <paramref name="side"/> (1-based: A, B, ...).
        /// </summary>
        public void SetMUSettings(IMUUserSettingsMechanical userSettings, IMUSettingsMechanical allSettings, int side)
        {
            // User settings take precedence, and the general settings are read only when none are
            // given.
            IMUUserSettingsMechanical settings = userSettings ?? allSettings;
            // Side 1 reads index 0. A side of 0 or below gives a negative index, so every lookup
            // falls back to its default.
            int i = side - 1;
            MinTorqueRange = At(settings?.MinTorqueRange, i);
            MaxTorqueRange = At(settings?.MaxTorqueRange, i);
            // The sharing flags are single values, not per side.
            ShareWorkRange = settings?.ShareWorkingRange ?? false;
            LongitudinalForceMaxLoad = At(settings?.LongitudinalForceMaxLoad, i);
            LateralForceMaxLoad = At(settings?.LateralForceMaxLoad, i);
            BendingTorqueMaxLoad = At(settings?.BendingTorqueMaxLoad, i);
            IrregularStress = At(settings?.IrregularStress, i);
            // Without an entry for this side the loads count as defaults, so the load fields start
            // locked.
            UseDefaultValue = settings?.UseDefaultValue != null && i >= 0 && i < settings.UseDefaultValue.Count ? settings.UseDefaultValue[i] : true;
            ShareParasiticLoad = settings?.ShareParasiticLoad ?? false;
            TorqueSensorAccuracy = Accuracy(settings, PWSignalType.Torque, i);
            SpeedSensorAccuracy = Accuracy(settings, PWSignalType.Speed, i);
            // Makes the enabled state of the load fields follow the loaded flag.
            UpdateParasiticLoadEnabled();
        }

        /// <summary>
        /// Returns 0 for a missing list or an index outside it, so a list of two values read for
        /// side 3 gives 0.
        /// </summary>
        static double At(IReadOnlyList<double> values, int i) => values != null && i >= 0 && i < values.Count ? values[i] : 0;

        static string Accuracy(IMUUserSettingsMechanical settings, PWSignalType signalType, int i)
        {
            IReadOnlyList<string> values = null;
            // With no settings, no accuracy map or no entry for the signal type, values stays null
            // and the side gets empty text.
            settings?.SensorAccuracy?.TryGetValue(signalType, out values);
            return values != null && i >= 0 && i < values.Count ? values[i] : string.Empty;
        }

        void UpdateParasiticLoadEnabled()
        {
            _longitudinalForce.Enabled = _lateralForce.Enabled = _bendingTorque.Enabled = !_useDefaultValue.Checked;
        }

        void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
