using System;
using System.ComponentModel;
using System.Windows.Forms;
using Perception.MU.Interfaces;

namespace Perception.Sheets.PowerWizard.Controls.MU
{
    /// <summary>
    /// Uncertainty hardware settings of one electrical phase: the calibration time of its current
    /// transformer, and whether that time is shared by all phases.
    /// </summary>
    public class MUElectricalHWSettings : UserControl, INotifyPropertyChanged
    {
        readonly CheckBox _checkBoxShare = new CheckBox { Dock = DockStyle.Top, AutoSize = true, Text = "Share calibration time" };
        readonly NumericUpDown _numericCalibrationTime = new NumericUpDown { Dock = DockStyle.Top, DecimalPlaces = 1, Maximum = 1000000 };
        readonly Label _labelCalibrationTime = new Label { Dock = DockStyle.Top, AutoSize = true, Text = "CT calibration time" };

        public event PropertyChangedEventHandler PropertyChanged;

        public MUElectricalHWSettings()
        {
            Controls.Add(_numericCalibrationTime);
            Controls.Add(_labelCalibrationTime);
            Controls.Add(_checkBoxShare);
            _checkBoxShare.CheckedChanged += (s, e) => OnPropertyChanged(nameof(ShareCalibrationTime));
            _numericCalibrationTime.ValueChanged += (s, e) => OnPropertyChanged(nameof(CTCalibrationTime));
        }

        /// <summary>
        /// The calibration time of the phase's current transformer.
        /// </summary>
        public double CTCalibrationTime
        {
            get { return (double)_numericCalibrationTime.Value; }
            set { _numericCalibrationTime.Value = Math.Max(_numericCalibrationTime.Minimum, Math.Min(_numericCalibrationTime.Maximum, (decimal)value)); }
        }

        /// <summary>
        /// Whether all phases use this calibration time; null while it is undecided.
        /// </summary>
        public bool? ShareCalibrationTime
        {
            get { return _checkBoxShare.CheckState == CheckState.Indeterminate ? (bool?)null : _checkBoxShare.Checked; }
            set { _checkBoxShare.CheckState = value.HasValue ? (value.Value ? CheckState.Checked : CheckState.Unchecked) : CheckState.Indeterminate; }
        }

        /// <summary>
        /// The phase has a calibration time to set (the settings hold one for it).
        /// </summary>
        public bool IsCTCalibrationTimeSettable { get; private set; }

        /// <summary>
        /// warningHWSettings while a settable calibration time is not set.
        /// </summary>
        public MUErrors ValidMUUserSettings => IsCTCalibrationTimeSettable && CTCalibrationTime <= 0 ? MUErrors.warningHWSettings : MUErrors.ok;

        /// <summary>
        /// Shows the values of phase <paramref name="phase"/> (1-based).
        /// </summary>
        public void SetMUSettings(IMUUserSettingsElectrical userSettings, IMUSettingsElectrical allSettings, int phase)
        {
            var times = userSettings?.CTCalibrationTimes ?? allSettings?.CTCalibrationTimes;
            IsCTCalibrationTimeSettable = times != null && phase >= 1 && phase <= times.Count;
            CTCalibrationTime = IsCTCalibrationTimeSettable ? times[phase - 1] : 0;
            ShareCalibrationTime = userSettings?.ShareCalibrationTime ?? allSettings?.ShareCalibrationTime;
            _numericCalibrationTime.Enabled = _checkBoxShare.Enabled = IsCTCalibrationTimeSettable;
        }

        void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
