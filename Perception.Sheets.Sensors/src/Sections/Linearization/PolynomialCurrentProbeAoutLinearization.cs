/*
 * Keeps the analog-output current probe settings in step with the polynomial linearization edited
 * on the owning transducer control. The constructor hides the excitation checkbox and takes the
 * settings control from the owner. Whenever the polynomial is edited or a new sensor is loaded,
 * UpdateSensitivity reads the coefficient list and pushes a divider into those settings. Apply
 * goes ahead only for a current probe sensor. Electrical units are fixed to amperes.
 */
using Perception.Core.Conversion;
using Perception.Sheets.Sensors.Sections.Transducersettings;
using Perception.SensorManagement;
using System.Collections.Generic;
using System.ComponentModel;

namespace Perception.Sheets.Sensors.Sections.Linearization
{
    internal class PolynomialCurrentProbeAoutLinearization : PolynomialLinearization
    {
        /// <summary>
        /// Filled through the write-only CurrentProbeSettings property and may stay null (for
        /// example after the parameterless constructor), hence the null-conditional call in
        /// UpdateSensitivity.
        /// </summary>
        private CurrentProbeAout_settings m_CurrentProbe_settings;
        private IContainer components;

        public PolynomialCurrentProbeAoutLinearization() { }

        public PolynomialCurrentProbeAoutLinearization(TransducerCharacteristicsUserControl Owner) : base(Owner)
        {
            InitializeComponent();
            chkUseExcitation.Visible = false;
            CurrentProbeSettings = Owner.ctrlCurrentProbeAout_settings;
        }

        internal CurrentProbeAout_settings CurrentProbeSettings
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
            double value = double.NaN;

            // Only a list of exactly two entries yields a divider, taken from its second entry; a
            // null list or any other count leaves NaN, and NaN is still sent to SetDivider.
            List<double> dblList = GetPolynomialArray(true);
            if (dblList != null && dblList.Count == 2)
                value = dblList[1];

            m_CurrentProbe_settings?.SetDivider(value, false);
        }

        internal override bool Apply()
        {
            if (m_objSensor == null)
                return false;
            // Case-sensitive match of the sensor's text against the current probe ID; any other
            // sensor type makes Apply report false without touching the base logic.
            if (string.Compare(m_objSensor.ToString(), SensorID.CURRENT_PROBE) != 0)
                return false;
            return base.Apply();
        }

        internal override void SetCurrentSensor(Sensor objSensor)
        {
            base.SetCurrentSensor(objSensor);

            // Runs after the base has loaded the sensor, so the divider reflects that sensor's
            // polynomial.
            UpdateSensitivity();
        }

        protected override void SetUnits(string strTechnicalUnits, string strElectricalUnits)
        {
            // Whatever electrical unit the caller passes is replaced before the base stores it.
            strElectricalUnits = "A";
            base.SetUnits(strTechnicalUnits, strElectricalUnits);
        }

        protected override double ElectricalFactor
        {
            get
            {
                // Constant factor of 1000 handed to the base linearization.
                return 1000.0;
            }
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
