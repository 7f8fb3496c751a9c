/*
 * Shows and edits a sensor's excitation frequency, either as a fixed drop-down list or as a free
 * integer typed in a text box, depending on the sensor type. SetSettings reads the stored value
 * from a Sensor and decides which child controls are shown and whether the whole control is
 * visible. ApplySettings follows the same sensor-type rules to write the edited value back.
 * SetOwner should be called before editing starts, so that text changes in either control raise
 * the owner's information-changed event; with no owner set, edits raise nothing.
 */
using System;
using System.Windows.Forms;
using Perception.Core.Conversion;
using Perception.Sheets.Sensors.Properties;
using Perception.SensorManagement;
using PerceptionCommon;

namespace Perception.Sheets.Sensors.Sections.Transducersettings
{
    internal partial class Excitation_Frequency_settings : UserControl
    {
        public Excitation_Frequency_settings()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Stores the owner that the two TextChanged handlers notify; it may stay null, and then
        /// those handlers do nothing.
        /// </summary>
        internal void SetOwner(TransducerCharacteristicsUserControl Owner)
        {
            m_Owner = Owner;
        }

        /// <summary>
        /// With a null sensor every flag stays false, so the control only hides itself and leaves
        /// its child controls as they were.
        /// </summary>
        internal void SetSettings(Sensor objSensor)
        {
            Int32 iCurrentValue = 0;
            Boolean bIsVisible = false;
            Boolean bIsDCCapable = false;
            Boolean bIsDiscrete = false;
            Boolean bIsIntegerFrequency = false;

            if (objSensor != null)
            {
                Object value;
                objSensor.GetSetting(SensorSettingType.SensorExcitationFrequency, out value);
                // When the setting is missing, iCurrentValue stays 0, which matches the "Auto"
                // entry in the list.
                if (value != null)
                {
                    // The stored value must be a boxed Int32; any other type makes this unboxing
                    // cast throw InvalidCastException.
                    iCurrentValue = (Int32)value;
                }

                // The list is shown for two sensor types, but bIsDiscrete enables it only for
                // ST_TYPE_STRAININTERNIT, so OPENLOOP sees it read-only.
                bIsVisible = (objSensor.SensorType == SensorType.ST_TYPE_STRAININTERNIT) ||
                    (objSensor.SensorType == SensorType.OPENLOOP);

                bIsDiscrete = (objSensor.SensorType == SensorType.ST_TYPE_STRAININTERNIT);
                bIsDCCapable = (objSensor.SensorType == SensorType.ST_TYPE_STRAININTERNIT);

                bIsIntegerFrequency = (objSensor.SensorType == SensorType.ST_TYPE_STRAINLABVIEW);
            }

            if (bIsVisible)
            {
                // The list is cleared first so that repeated calls do not add duplicate entries;
                // the stored value -1 is captioned DC and 0 is captioned Auto.
                cmbExcitationFrequency.Items.Clear();
                cmbExcitationFrequency.Items.Add(new ExcitationFrequencyWrapper(-1, "DC"));
                cmbExcitationFrequency.Items.Add(new ExcitationFrequencyWrapper(0, "Auto"));
                cmbExcitationFrequency.Items.Add(new ExcitationFrequencyWrapper(75, "75 Hz"));
                cmbExcitationFrequency.Items.Add(new ExcitationFrequencyWrapper(225, "225 Hz"));
                cmbExcitationFrequency.Items.Add(new ExcitationFrequencyWrapper(600, "600 Hz"));
                cmbExcitationFrequency.Items.Add(new ExcitationFrequencyWrapper(4800, "4800 Hz"));
                cmbExcitationFrequency.Items.Add(new ExcitationFrequencyWrapper(9600, "9600 Hz"));
                
                cmbExcitationFrequency.Enabled = bIsDiscrete;
                cmbExcitationFrequency.Visible = true;

                // The selection is reset first so that a stored value not in the list, such as
                // 1000, leaves nothing selected, and ApplySettings then writes 0.
                cmbExcitationFrequency.SelectedItem = null;
                // The wrapper values are distinct, so at most one item matches; a stored value of
                // 600 selects "600 Hz".
                foreach (ExcitationFrequencyWrapper item in cmbExcitationFrequency.Items)
                {
                    if (iCurrentValue == item.Value)
                        cmbExcitationFrequency.SelectedItem = item;
                }

                txtExcitationFrequency.Visible = false;
                lblFreqUnits.Visible = false;
            }
            else if (bIsIntegerFrequency)
            {
                cmbExcitationFrequency.Visible = false;

                txtExcitationFrequency.Visible = true;
                lblFreqUnits.Visible = true;
                txtExcitationFrequency.Text = iCurrentValue.ToString();
            }

            // The control is visible only when one of the two branches above ran. The
            // non-short-circuit | on Booleans gives the same result as ||.
            this.Visible = bIsVisible | bIsIntegerFrequency;
            BringToFront();
        }

        /// <summary>
        /// Mirrors the branches of SetSettings. A null sensor is ignored.
        /// </summary>
        internal void ApplySettings(Sensor objSensor)
        {
            if (objSensor == null)
                return;
            if (objSensor.SensorType == SensorType.ST_TYPE_STRAININTERNIT ||
                objSensor.SensorType == SensorType.OPENLOOP)
            {
                Int32 iFreq = 0;
                // When nothing is selected, the frequency written is 0.
                if (cmbExcitationFrequency.SelectedItem is ExcitationFrequencyWrapper)
                {
                    iFreq = ((ExcitationFrequencyWrapper)cmbExcitationFrequency.SelectedItem).Value;
                }
                objSensor.SetSetting(SensorSettingType.SensorExcitationFrequency, iFreq);
            }
            else if (objSensor.SensorType == SensorType.ST_TYPE_STRAINLABVIEW)
            {
                Int32 iFreq = 0;
                // Text that converts to NaN is stored as 0. Other text is rounded by
                // Convert.ToInt32, which rounds halves to even: "2400.5" gives 2400 and "2401.5"
                // gives 2402. Values beyond the Int32 range make it throw OverflowException.
                Double value = FloatingPoint.ConvertStringToDouble(this.txtExcitationFrequency.Text);
                if (Double.IsNaN(value))
                {
                    iFreq = 0;
                }
                else
                {
                    iFreq = Convert.ToInt32(value);
                }
                objSensor.SetSetting(SensorSettingType.SensorExcitationFrequency, iFreq);
            }
            else
            {
                // For every other sensor type the setting is cleared to null.
                objSensor.SetSetting(SensorSettingType.SensorExcitationFrequency, null);
            }
        }

        /// <summary>
        /// Any text change notifies the owner, including the programmatic changes made by
        /// SetSettings.
        /// </summary>
        private void txtExcitationFrequency_TextChanged(object sender, EventArgs e)
        {
            if (m_Owner != null)
                m_Owner.TriggerInformationChangedEvent();
        }

        private void cmbExcitationFrequency_TextChanged(object sender, EventArgs e)
        {
            if (m_Owner != null)
                m_Owner.TriggerInformationChangedEvent();
        }
    }
}
