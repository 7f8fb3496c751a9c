/*
 * Edits a sensor's excitation as either a voltage or a current, using one combo box for the value
 * and one for the unit. SetSettings reads both stored settings, scales a current for display, and
 * decides visibility and whether the unit may be changed. ApplySettings stores the value under
 * exactly one of the two settings and clears the other. Typing or list selection in the value box
 * raises ExcititationVoltageChanged while the voltage unit is shown. Any text change in either box
 * notifies the owner passed to SetOwner.
 */
using System;
using System.Windows.Forms;
using Perception.Core.Conversion;
using Perception.Sheets.Sensors.Properties;
using Perception.SensorManagement;
using PerceptionCommon;

namespace Perception.Sheets.Sensors.Sections.Transducersettings
{
    internal partial class Excitation_settings : UserControl
    {
        /// <summary>
        /// Raised from the value box's TextUpdate and SelectedIndexChanged handlers, and only while
        /// the unit box shows the voltage unit.
        /// </summary>
        internal event EventHandler ExcititationVoltageChanged;

        public Excitation_settings()
        {
            InitializeComponent();

            // The voltage unit is added first, so index 0, which the private SetSettings falls
            // back to, is the voltage unit.
            cmbExcitationUnits.Items.Clear();
            cmbExcitationUnits.Items.Add(Perception.Sheets.Sensors.Properties.Resources.EXCITATION_VOLT_UNIT);
            cmbExcitationUnits.Items.Add(Perception.Sheets.Sensors.Properties.Resources.EXCITATION_CURRENT_UNIT);
        }

        internal void SetOwner(TransducerCharacteristicsUserControl Owner)
        {
            m_Owner = Owner;
        }

        /// <summary>
        /// The value is formatted together with its unit string and then trimmed. A unit that is
        /// not in the list, such as the empty string used when neither setting was found, selects
        /// the first entry.
        /// </summary>
        private void SetSettings(Double dExcitation, String strExcitationUnits)
        {
            cmbExcitation.Text = FloatingPoint.ConvertDoubleToStringTrimmed(dExcitation, 7,
                strExcitationUnits).Trim();

            if (cmbExcitationUnits.Items.Contains(strExcitationUnits))
            {
                cmbExcitationUnits.SelectedItem = strExcitationUnits;
                return;
            }
            if (cmbExcitationUnits.Items.Count > 0)
            {
                cmbExcitationUnits.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// This is the displayed unit text. ApplySettings and the event handlers compare it against
        /// the resource unit strings.
        /// </summary>
        internal String ExcitationUnits
        {
            get
            {
                return cmbExcitationUnits.Text;
            }
        }

        /// <summary>
        /// Parses the typed text each time it is read; ApplySettings treats a NaN result as 0.
        /// </summary>
        internal Double ExcitationValue
        {
            get
            {
                return FloatingPoint.ConvertStringToDouble(cmbExcitation.Text);
            }
        }

        internal void SetSettings(Sensor objSensor)
        {
            Double dExcitation = Double.NaN;
            String strExcitationUnits = String.Empty;
            Boolean bIsVisible = false;
            if (objSensor != null)
            {
                Object value;
                // The current is read first and multiplied by 1000 for display, so 0.01 shows as
                // 10. The voltage is read next, so when both settings are present the voltage
                // wins.
                objSensor.GetSetting(SensorSettingType.EXCITATION_CURRENT, out value);
                if (value is Double)
                {
                    dExcitation = ((Double)value) * 1000.0;
                    strExcitationUnits = Perception.Sheets.Sensors.Properties.Resources.EXCITATION_CURRENT_UNIT;
                }
                objSensor.GetSetting(SensorSettingType.EXCITATION_VOLTAGE, out value);
                if (value is Double)
                {
                    dExcitation = (Double)value;
                    strExcitationUnits = Perception.Sheets.Sensors.Properties.Resources.EXCITATION_VOLT_UNIT;
                }

                bIsVisible = (objSensor.SensorType != SensorType.ST_TYPE_NONE) &&
                    (objSensor.SensorType != SensorType.PRESSURE_BOARD) &&
                    (objSensor.SensorType != SensorType.MCSI);

                // For these sensor types the unit is fixed, but the value box stays editable.
                cmbExcitationUnits.Enabled = (objSensor.SensorType != SensorType.RTD2WIRE) &&
                    (objSensor.SensorType != SensorType.RTD3WIRE) &&
                    (objSensor.SensorType != SensorType.THERMISTOR) &&
                    (objSensor.SensorType != SensorType.THERMOCOUPLE) && 
                    (objSensor.SensorType != SensorType.CALCULATOR) &&
                    (objSensor.SensorType != SensorType.TACHOMETER) &&
                    (objSensor.SensorType != SensorType.REDUNDANT_STRAIN);
                
            }

            SetSettings(dExcitation, strExcitationUnits);

            this.Visible = bIsVisible;
            this.BringToFront();
        }

        internal void ApplySettings(Sensor objSensor)
        {
            if (objSensor == null)
                return;
            // NaN becomes 0. For DC sensors anything below 1, including that 0, is raised to 1, so
            // "0.5" stores 1.
            Double dExcitation = ExcitationValue;
            if (Double.IsNaN(dExcitation))
            {
                dExcitation = 0;
            }
            if (dExcitation < 1d && objSensor.SensorType == SensorType.DC)
                dExcitation = 1d;
            // Unlike the visibility test in SetSettings, MCSI is not excluded here.
            if ((objSensor.SensorType != SensorType.ST_TYPE_NONE) &&
                (objSensor.SensorType != SensorType.PRESSURE_BOARD))
            {
                // Any unit text other than the current unit, including empty text, is stored as a
                // voltage. A current is divided by 1000 to undo the display scaling, so 10 stores
                // 0.01. The other setting is set to null so that only one remains.
                if (String.Compare(ExcitationUnits, Perception.Sheets.Sensors.Properties.Resources.EXCITATION_CURRENT_UNIT) != 0)
                {
                    objSensor.SetSetting(SensorSettingType.EXCITATION_CURRENT, null);
                    objSensor.SetSetting(SensorSettingType.EXCITATION_VOLTAGE, dExcitation);
                }
                else
                {
                    objSensor.SetSetting(SensorSettingType.EXCITATION_VOLTAGE, null);
                    objSensor.SetSetting(SensorSettingType.EXCITATION_CURRENT, dExcitation / 1000.0);
                }
            }
            else
            {
                objSensor.SetSetting(SensorSettingType.EXCITATION_CURRENT, null);
                objSensor.SetSetting(SensorSettingType.EXCITATION_VOLTAGE, null);
            }

        }

        private void cmbExcitation_TextUpdate(object sender, EventArgs e)
        {
            // Trigger to the section
            if (String.Compare(ExcitationUnits, Perception.Sheets.Sensors.Properties.Resources.EXCITATION_VOLT_UNIT) != 0)
            {
                return;
            }

            if (ExcititationVoltageChanged != null)
            {
                ExcititationVoltageChanged(this, EventArgs.Empty);
            }
        }

        private void cmbExcitation_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Trigger to the section
            if (String.Compare(ExcitationUnits, Perception.Sheets.Sensors.Properties.Resources.EXCITATION_VOLT_UNIT) != 0)
            {
                return;
            }

            if (ExcititationVoltageChanged != null)
            {
                ExcititationVoltageChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Notifies the owner on every text change, whether it was typed or set in code.
        /// </summary>
        private void cmbExcitation_TextChanged(object sender, EventArgs e)
        {
            if (m_Owner != null)
                m_Owner.TriggerInformationChangedEvent();
        }

        private void cmbExcitationUnits_TextChanged(object sender, EventArgs e)
        {
            if (m_Owner != null)
                m_Owner.TriggerInformationChangedEvent();
        }
    }
}
