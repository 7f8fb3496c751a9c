/*
 * Edits a tachometer's pulses-per-round count in an editable combo box. SetSettings loads the
 * stored integer and shows the control only for TACHOMETER sensors. ApplySensor parses the text
 * back to an integer and stores it for tachometers, or clears the setting for other types. The
 * Enter and Validating handlers together put back the previous text when the user leaves the box
 * with text that does not parse.
 */
using System;
using System.Windows.Forms;
using Perception.Core.Conversion;
using Perception.Sheets.Sensors.Properties;
using Perception.SensorManagement;
using PerceptionCommon;

namespace Perception.Sheets.Sensors.Sections.Transducersettings
{
    internal partial class RPM_settings : UserControl
    {
        public RPM_settings()
        {
            InitializeComponent();
        }

        internal void SetOwner(TransducerCharacteristicsUserControl Owner)
        {
            m_Owner = Owner;
        }

        private void SetPulsesPerRound(Int32 pulses)
        {
            cmbPulsesPerRound.Text = pulses.ToString();
        }
        /// <summary>
        /// Text that converts to NaN gives 0. Other values are rounded half to even by
        /// Convert.ToInt32, so "2.5" gives 2.
        /// </summary>
        private void GetPulsesPerRound(out Int32 pulses)
        {
            Double value = FloatingPoint.ConvertStringToDouble(cmbPulsesPerRound.Text);
            if (Double.IsNaN(value))
            {
                pulses = 0;
            }
            else
            {
                pulses = Convert.ToInt32(value);
            }
        }
        /// <summary>
        /// Holds the text captured on Enter so that Validating can restore it; it is null until the
        /// box is first entered.
        /// </summary>
        private String sOldPulsesPerRound;
        /// <summary>
        /// Validation never cancels the focus change; it rewrites the text instead. "abc" reverts
        /// to the text present on Enter, and "3.7" becomes "4".
        /// </summary>
        private void cmbPulsesPerRound_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            Double value = FloatingPoint.ConvertStringToDouble(cmbPulsesPerRound.Text);
            if (Double.IsNaN(value))
            {
                cmbPulsesPerRound.Text = sOldPulsesPerRound;
            }
            else
            {
                cmbPulsesPerRound.Text = Convert.ToInt32(value).ToString();
            }
        }

        private void cmbPulsesPerRound_Enter(object sender, EventArgs e)
        {
            sOldPulsesPerRound = cmbPulsesPerRound.Text;
        }

        internal void SetSettings(Sensor objSensor)
        {
            Int32 iPulsePerRound = 0;
            Boolean bIsVisible = false;
            if (objSensor != null)
            {
                Object value;
                objSensor.GetSetting(SensorSettingType.RPM_PULSE_PER_ROUND, out value);
                if (value != null)
                {
                    // The stored value must be a boxed Int32, or this cast throws.
                    iPulsePerRound = (Int32)value;
                }

                bIsVisible = (objSensor.SensorType == SensorType.TACHOMETER);
            }

            // The text is set even when the control is hidden; a missing setting shows "0".
            SetPulsesPerRound(iPulsePerRound);

            this.Visible = bIsVisible;
            BringToFront();
        }

        internal void ApplySensor(Sensor objSensor)
        {
            if (objSensor == null)
                return;

            if (objSensor.SensorType == SensorType.TACHOMETER)
            {
                Int32 iPulsePerRound;
                GetPulsesPerRound(out iPulsePerRound);
                objSensor.SetSetting(SensorSettingType.RPM_PULSE_PER_ROUND, iPulsePerRound);
            }
            else
            {
                // Non-tachometer sensors get the setting cleared to null.
                objSensor.SetSetting(SensorSettingType.RPM_PULSE_PER_ROUND, null);
            }
        }

        private void cmbPulsesPerRound_TextChanged(object sender, EventArgs e)
        {
            if (m_Owner != null)
                m_Owner.TriggerInformationChangedEvent();
        }
    }
}
