/*
 * Links the voltage-output current probe settings to the polynomial linearization editor on the
 * owning transducer control. After construction the excitation checkbox is hidden and the settings
 * control is taken from the owner. Each polynomial edit or sensor change recomputes a sensitivity
 * and writes it into those settings. Apply is limited to sensors identified as voltage-probe
 * current sensors.
 */
using Perception.Core.Conversion;
using Perception.Sheets.Sensors.Sections.Transducersettings;
using Perception.SensorManagement;
using System.ComponentModel;

namespace Perception.Sheets.Sensors.Sections.Linearization
{
    internal class PolynomialCurrentProbeVoutLinearization : PolynomialLinearization
    {
        /// <summary>
        /// Set through the write-only CurrentProbeSettings property; it can be null, so
        /// UpdateSensitivity checks before calling it.
        /// </summary>
        private CurrentProbeVout_settings m_CurrentProbe_settings;
        private IContainer components;

        public PolynomialCurrentProbeVoutLinearization() { }

        public PolynomialCurrentProbeVoutLinearization(TransducerCharacteristicsUserControl Owner) : base(Owner)
        {
            InitializeComponent();
            chkUseExcitation.Visible = false;
            CurrentProbeSettings = Owner.ctrlCurrentProbeVout_settings;
        }

        internal CurrentProbeVout_settings CurrentProbeSettings
        {
            set
            {
                m_CurrentProbe_settings = value;
            }
        }

        internal override void PolynomialValueChanged()
        {
            base.PolynomialValueChanged();

            UpdateSensitivity();
        }

        private void UpdateSensitivity()
        {
            double e_sensitivity = double.NaN;
            // A sensitivity is derived only when the order control is exactly 1, read from the
            // txtX1 text; any other order sends NaN to SetSensitivity.
            if (nudOrder.Value == decimal.One)
            {
                double polyValue = FloatingPoint.ConvertStringToDouble(txtX1.Text);
                e_sensitivity = polyValue;
            }

            m_CurrentProbe_settings?.SetSensitivity(e_sensitivity, false);
        }

        internal override bool Apply()
        {
            if (m_objSensor == null)
                return false;
            // Case-sensitive comparison of the sensor's text with the voltage-probe current ID; a
            // mismatch returns false before the base Apply runs.
            if (string.Compare(m_objSensor.ToString(), SensorID.VOLTAGE_PROBE_CURRENT) != 0)
                return false;
            return base.Apply();
        }

        internal override void SetCurrentSensor(Sensor objSensor)
        {
            base.SetCurrentSensor(objSensor);

            // Recomputed after the base has switched sensors so the settings follow the newly
            // loaded values.
            UpdateSensitivity();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
        }
    }
}
