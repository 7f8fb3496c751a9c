/*
 * Edits a resistance value for DC sensors in an editable combo box. SetSettings loads the stored
 * setting and shows the control only for the DC sensor type. ApplySettings parses the text,
 * substitutes defaults for unparsable or non-positive input, and then either stores the value for
 * DC sensors or clears it for other types. Typing or list selection raises SensorResistanceChanged
 * when ResFrontUnits equals the resistance unit resource, and any text change notifies the owner
 * passed to SetOwner.
 */
using System;
using System.Windows.Forms;
using Perception.Core.Conversion;
using Perception.Sheets.Sensors.Properties;
using Perception.SensorManagement;

using PerceptionCommon;

namespace Perception.Sheets.Sensors.Sections.Transducersettings
{
    internal partial class ResFront_settings : UserControl
    {
        internal event EventHandler SensorResistanceChanged;
        public ResFront_settings()
        {
            InitializeComponent();
        }

        internal void SetOwner(TransducerCharacteristicsUserControl Owner)
        {
            m_Owner = Owner;
        }

        private void SetSettings(Double dResFront, String strResFrontUnits)
        {
            cmbResFront.Text = FloatingPoint.ConvertDoubleToStringTrimmed(dResFront, 7,
                strResFrontUnits).Trim();
        }

        /// <summary>
        /// Returns the fixed text "Ohm" rather than anything read from a control; both selection
        /// handlers compare it with the unit resource string.
        /// </summary>
        internal String ResFrontUnits
        {
            get
            {
                return "Ohm";
            }
        }

        internal Double ResFrontValue
        {
            get
            {
                return FloatingPoint.ConvertStringToDouble(cmbResFront.Text);
            }
        }

        /// <summary>
        /// A missing or non-Double setting leaves NaN and an empty unit string, and these are
        /// passed on to the formatting call.
        /// </summary>
        internal void SetSettings(Sensor objSensor)
        {
            Double dResFront = Double.NaN;
            String strResFrontUnits = String.Empty;
            Boolean bIsVisible = false;
            if (objSensor != null)
            {
                Object value;
                objSensor.GetSetting(SensorSettingType.RESFRONT_RESISTANCE, out value);
                if (value is Double)
                {
                    dResFront = (Double)value;
                    strResFrontUnits = Perception.Sheets.Sensors.Properties.Resources.RESFRONT_RESISTANCE_UNIT;
                }

                bIsVisible = (objSensor.SensorType == SensorType.DC);
            }

            SetSettings(dResFront, strResFrontUnits);

            this.Visible = bIsVisible;
            this.BringToFront();
        }

        internal void ApplySettings(Sensor objSensor)
        {
            if (objSensor == null)
                return;
            // Unparsable text stores 350, and zero or negative values store 1: "abc" gives 350,
            // while "0" and "-5" both give 1.
            Double dResFront = ResFrontValue;
            if (Double.IsNaN(dResFront))
            {
                dResFront = 350;
            }
            if (dResFront <= 0)
            {
                dResFront = 1;
            }

            // Only DC sensors keep the value; every other type has the setting cleared to null.
            if (objSensor.SensorType == SensorType.DC)
            {
                objSensor.SetSetting(SensorSettingType.RESFRONT_RESISTANCE, dResFront);
            }
            else
            {
                objSensor.SetSetting(SensorSettingType.RESFRONT_RESISTANCE, null);
            }
        }

        /// <summary>
        /// This handler and the SelectedIndexChanged handler below apply the same unit check before
        /// raising SensorResistanceChanged.
        /// </summary>
        private void cmbResFront_TextUpdate(object sender, EventArgs e)
        {
            if (String.Compare(ResFrontUnits, Perception.Sheets.Sensors.Properties.Resources.RESFRONT_RESISTANCE_UNIT) != 0)
            {
                return;
            }

            if (SensorResistanceChanged != null)
            {
                SensorResistanceChanged(this, EventArgs.Empty);
            }
        }

        private void cmbResFront_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (String.Compare(ResFrontUnits, Perception.Sheets.Sensors.Properties.Resources.RESFRONT_RESISTANCE_UNIT) != 0)
            {
                return;
            }

             if (SensorResistanceChanged != null)
            {
                SensorResistanceChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Notifies the owner on every text change, including the one made by SetSettings.
        /// </summary>
        private void cmbResFront_TextChanged(object sender, EventArgs e)
        {
            if (m_Owner != null)
                m_Owner.TriggerInformationChangedEvent();
        }
    }
}
