namespace Perception.Sheets.Sensors.Sections.Linearization
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using Perception.Core;
    using Perception.Core.Conversion;
    using Perception.ILO.Engine;
    using Perception.SensorManagement;
    using Perception.Sheets.Sensors.Sections.Transducersettings;
    using Perception.Win32;
    using PerceptionCommon;

    /// <summary>
    ///     Defines the PolynomialVoltageProbeLinearization.
    /// </summary>
    internal class PolynomialVoltageProbeLinearization : PolynomialLinearization
    {
        /// <summary>
        /// Stays null until the owner-taking constructor assigns it; every use goes through ?. so a
        /// null value makes divider updates a no-op.
        /// </summary>
        private VoltageProbe_settings m_VoltageProbe_settings;
        private System.ComponentModel.IContainer components;

        /// <summary>
        ///     Initializes a new instance of the <see cref="PolynomialVoltageProbeLinearization" /> class.
        /// </summary>
        public PolynomialVoltageProbeLinearization()
        {
            // empty
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="PolynomialVoltageProbeLinearization" /> class.
        /// </summary>
        /// <param name="Owner">Defines the Owner<see cref="TransducerCharacteristicsUserControl" />.</param>
        public PolynomialVoltageProbeLinearization(TransducerCharacteristicsUserControl Owner)
            : base(Owner)
        {
            InitializeComponent();
            // The divider is a plain scalar that ignores excitation, so the excitation option is
            // hidden for this panel.
            chkUseExcitation.Visible = false;
            // Assigned after InitializeComponent, which wires nudOrder_ValueChanged; any divider
            // update raised before this line finds a null field and does nothing.
            VoltageProbeSettings = Owner.ctrlVoltageProbe_settings;
        }

        /// <summary>
        ///     Sets the voltage probe settings.
        /// </summary>
        internal Perception.Sheets.Sensors.Sections.Transducersettings.VoltageProbe_settings VoltageProbeSettings
        {
            // Write-only; assigning the instance already held is ignored.
            set
            {
                if (m_VoltageProbe_settings == value)
                {
                    return;
                }

                m_VoltageProbe_settings = value;
            }
        }

        /// <summary>
        ///     The polynomial_ value_ changed.
        /// </summary>
        internal override void PolynomialValueChanged()
        {
            base.PolynomialValueChanged();

            // Runs after the base has handled the change, so the probe panel's divider follows the
            // current coefficients.
            UpdateDivider();
        }

        /// <summary>
        ///     The update divider settings.
        /// </summary>
        private void UpdateDivider()
        {
            // NaN is what the probe panel receives whenever the order is not 1. With order 1 and
            // X1 text "100", the divider is 100; with order 2 it stays NaN.
            double dDivider = double.NaN;

            if (nudOrder.Value
                == 1)
            {
                // Read the divider settings.
                // These settings are a simple scalar multipler and do not take excitation into consideration.
                double dLinearCoefficient = FloatingPoint.ConvertStringToDouble(
                    txtX1.Text);
                dDivider = dLinearCoefficient;
            }

            // Update the Voltage Probe settings divider visibility and values.
            m_VoltageProbe_settings?.SetDivider(
                dDivider,
                false);
        }

        /// <summary>
        ///     The apply.
        /// </summary>
        /// <returns>The <see cref="bool" />.</returns>
        internal override bool Apply()
        {
            // Without a sensor, nothing is applied and the base is not called.
            if (m_objSensor == null)
            {
                return false;
            }

            // Exact, case-sensitive match of the sensor's string form against this fixed list of
            // IDs; any other sensor makes Apply return false without calling base.Apply.
            bool bIsIEPE = string.Compare(m_objSensor.ToString(), SensorID.VOLTAGE_PROBE_ACT_DIFF)
                                   == 0
                               || string.Compare(m_objSensor.ToString(), SensorID.VOLTAGE_PROBE_PAS_DIFF)
                                   == 0
                               || string.Compare(m_objSensor.ToString(), SensorID.VOLTAGE_PROBE_PAS_DIFF_SAFETY_EARTHED)
                                   == 0
                               || string.Compare(
                                      m_objSensor.ToString(),
                                      SensorID.VOLTAGE_PROBE_PAS_FLOATING_DIFF)
                                   == 0
                               || string.Compare(m_objSensor.ToString(), SensorID.VOLTAGE_PROBE_PAS_SE)
                                   == 0
                               || string.Compare(m_objSensor.ToString(), SensorID.VOLTAGE_PROBE_PAS_SE_ISO)
                                   == 0
                               || string.Compare(m_objSensor.ToString(), SensorID.VOLTAGE_PROBE_PAS_SE_ISO_XT)
                                   == 0
                               || string.Compare(
                                      m_objSensor.ToString(),
                                      SensorID.VOLTAGE_TRANSFORMER)
                                   == 0;

            if (!bIsIEPE)
            {
                return false;
            }

            return base.Apply();
        }

        /// <summary>
        ///     The set current sensor.
        /// </summary>
        /// <param name="objSensor">The objSensor<see cref="Sensor" />.</param>
        internal override void SetCurrentSensor(Sensor objSensor)
        {
            base.SetCurrentSensor(objSensor);
            // Runs after the base has loaded the sensor, so the divider reflects the loaded
            // coefficients rather than the previous sensor's.
            UpdateDivider();
        }

        /// <summary>
        ///     The nudOrder_ value changed.
        /// </summary>
        /// <param name="sender">The sender<see cref="object" />.</param>
        /// <param name="e">The e<see cref="EventArgs" />.</param>
        private void nudOrder_ValueChanged(object sender, EventArgs e)
        {
            // The polynomial order has changed, update the divider.
            UpdateDivider();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this.nudOrder)).BeginInit();
            this.SuspendLayout();
            // 
            // nudOrder
            // 
            this.nudOrder.ValueChanged += new System.EventHandler(this.nudOrder_ValueChanged);
            // 
            // PolynomialVoltageProbeLinearization
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Name = "PolynomialVoltageProbeLinearization";
            ((System.ComponentModel.ISupportInitialize)(this.nudOrder)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
