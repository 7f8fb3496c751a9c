/*
 * Edits the scaling factor and offset of a CAN bus sensor in two text boxes. SetSettings binds a
 * sensor, shows the control only for CAN_BUS sensors and fills the boxes from that sensor's
 * settings. ApplySensor later converts the box texts and writes them back to the same sensor.
 * Every text edit is forwarded to the owner set through SetOwner, and the Validating handlers
 * replace text that converts to NaN with a default of 1.0 for the factor and 0.0 for the offset.
 * The edits SetSettings makes reach the owner only if SetOwner was called first.
 */
using System;
using System.Windows.Forms;

using PerceptionCommon;

using Perception.Core.Conversion;

using Perception.Sheets.Sensors.Sections;
using Perception.SensorManagement;

namespace Perception.Sheets.Sensors.Sections.Linearization
{
    internal partial class CAN_Linearization : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Sensor bound by SetSettings; while it is null, ApplySensor returns without writing
        /// anything.
        /// </summary>
        private ISensor m_itfSensor;
        protected TransducerCharacteristicsUserControl m_Owner;

        public CAN_Linearization()
        {
            InitializeComponent();
        }

        internal void SetOwner(TransducerCharacteristicsUserControl Owner)
        {
            m_Owner = Owner;
        }

        internal void SetSettings(Sensor objSensor)
        {
            m_itfSensor = objSensor;
            // A null sensor does not compare equal to CAN_BUS, so the control is hidden, though it
            // is still brought to the front.
            this.Visible = m_itfSensor?.SensorType == SensorType.CAN_BUS;
            this.BringToFront();

            // Clearing first leaves both boxes empty when no sensor is bound; each assignment also
            // fires TextChanged.
            tbScalingFactor.Text = string.Empty;
            tbScalingOffset.Text = string.Empty;

            if (m_itfSensor != null)
            {
                // Defaults kept when a setting is missing or is not a double.
                double dScalingFactor = 1.0;
                double dScalingOffset = 0.0;
                object objResult;
                objSensor.GetSetting(SensorSettingType.CAN_BUS_SCALING_FACTOR, out objResult);
                if (objResult is double)
                {
                    dScalingFactor = (double)objResult;
                }
                objSensor.GetSetting(SensorSettingType.CAN_BUS_SCALING_OFFSET, out objResult);
                if (objResult is double)
                {
                    dScalingOffset = (double)objResult;
                }
                this.tbScalingFactor.Text = FloatingPoint.ConvertDoubleToStringTrimmed(dScalingFactor, 7, string.Empty).Trim();
                this.tbScalingOffset.Text = FloatingPoint.ConvertDoubleToStringTrimmed(dScalingOffset, 7, string.Empty).Trim();
            }
        }

        internal void ApplySensor()
        {
            if (m_itfSensor == null)
            {
                return;
            }
            // Only values that convert to a number are written. Text that converts to NaN leaves
            // the sensor's stored setting unchanged, so an empty factor box keeps the previous
            // factor.
            double dScalingFactor = FloatingPoint.ConvertStringToDouble(tbScalingFactor.Text);
            if (!(double.IsNaN(dScalingFactor)))
            {
                m_itfSensor.SetSetting(SensorSettingType.CAN_BUS_SCALING_FACTOR, dScalingFactor);
            }

            double dScalingOffset = FloatingPoint.ConvertStringToDouble(tbScalingOffset.Text);
            if (!(double.IsNaN(dScalingOffset)))
            {
                m_itfSensor.SetSetting(SensorSettingType.CAN_BUS_SCALING_OFFSET, dScalingOffset);
            }
        }

        private void tbScalingFactor_TextChanged(object sender, EventArgs e)
        {
            if (m_Owner != null)
            {
                m_Owner.TriggerInformationChangedEvent();
            }
        }

        private void tbScalingOffset_TextChanged(object sender, EventArgs e)
        {
            if (m_Owner != null)
            {
                m_Owner.TriggerInformationChangedEvent();
            }
        }

        /// <summary>
        /// e.Cancel is never set, so focus always moves on. The replacement text fires TextChanged
        /// and thereby notifies the owner.
        /// </summary>
        private void tbScalingFactor_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            double dScalingFactor = FloatingPoint.ConvertStringToDouble(tbScalingFactor.Text);
            if (double.IsNaN(dScalingFactor))
            {
                tbScalingFactor.Text = FloatingPoint.ConvertDoubleToStringTrimmed(1.0, 7, string.Empty).Trim();
            }
        }

        private void tbScalingOffset_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            double dScalingOffset = FloatingPoint.ConvertStringToDouble(tbScalingOffset.Text);
            if (double.IsNaN(dScalingOffset))
            {
                tbScalingOffset.Text = FloatingPoint.ConvertDoubleToStringTrimmed(0.0, 7, string.Empty).Trim();
            }
        }
    }
}
