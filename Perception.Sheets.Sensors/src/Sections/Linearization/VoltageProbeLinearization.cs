/*
 * Standard linearization panel for voltage probes in which the offset is always zero and the
 * multiplier is kept equal to the divider on the owner's voltage-probe settings control. Assigning
 * the settings property subscribes to the control's DividerChanged event and at once copies the
 * current divider into the multiplier; each later divider change does the same. SetMultiplier
 * writes its value back to the control through SetDivider, so the value moves in both directions.
 * Apply acts only for the voltage-probe and voltage-transformer IDs, and Dispose clears the
 * property so the event handler is removed.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Perception.SensorManagement;
using Perception.Sheets.Sensors.Properties;
using Perception.Sheets.Sensors.Sections.Transducersettings;

namespace Perception.Sheets.Sensors.Sections.Linearization
{
    internal class VoltageProbeLinearization : StandardLinearization
    {
        private VoltageProbe_settings m_VoltageProbe_settings;
        private IContainer components;
        /// <summary>
        /// Chains with a null owner, so the settings property is set to null and no event is
        /// hooked.
        /// </summary>
        public VoltageProbeLinearization() : this(null)
        {
        }

        public VoltageProbeLinearization(TransducerCharacteristicsUserControl Owner) : base(Owner)
        {
            this.InitializeComponent();
            this.lblLinearizationComment.Text = Resources.IDS_LIN_VOLTAGE_PROBE_TEXT; 
            this.lblLinearizationComment.Visible = true;
            this.lblLinearizationComment_Bold.Visible = false;

            // A null owner gives null settings instead of a null-reference failure.
            this.VoltageProbeSettings = (Owner != null) ? Owner.ctrlVoltageProbe_settings : null;
        }

        /// <summary>
        /// Any requested offset is replaced by 0.0.
        /// </summary>
        internal override void SetOffset(double dOffset)
        {
            base.SetOffset(0.0);
        }

        internal override void SetMultiplier(double dMultiplier)
        {
            base.SetMultiplier(dMultiplier);
            if (this.m_VoltageProbe_settings != null)
            {
                // The multiplier is also sent to the settings control as its divider, with the
                // flag true.
                this.m_VoltageProbe_settings.SetDivider(dMultiplier, true);
            }
        }

        internal VoltageProbe_settings VoltageProbeSettings
        {
            set
            {
                // The handler is removed from the old control before the field is replaced, so
                // that control stops driving this panel.
                if (this.m_VoltageProbe_settings != null)
                {
                    this.m_VoltageProbe_settings.DividerChanged -= new EventHandler(this.m_VoltageProbe_setting_DividerChanged);
                }
                this.m_VoltageProbe_settings = value;
                if (this.m_VoltageProbe_settings != null)
                {
                    this.m_VoltageProbe_settings.DividerChanged += new EventHandler(this.m_VoltageProbe_setting_DividerChanged);
                    // The handler is called once by hand so the multiplier matches the divider
                    // right away, without waiting for the first change event.
                    this.m_VoltageProbe_setting_DividerChanged(this.m_VoltageProbe_settings, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Reads the divider and sends it through SetMultiplier, which updates the base multiplier
        /// and calls SetDivider again.
        /// </summary>
        private void m_VoltageProbe_setting_DividerChanged(object sender, EventArgs e)
        {
            double divider = 1.0;
            this.m_VoltageProbe_settings.GetDivider(out divider);
            this.SetMultiplier(divider);
        }

        internal override bool Apply()
        {
            if (this.m_objSensor == null)
            {
                return false;
            }
            // The sensor counts as a voltage probe only if its ToString result equals one of these
            // IDs; otherwise Apply returns false and the base apply is skipped.
            bool IsVoltageProbe =
                (string.Compare(this.m_objSensor.ToString(), SensorID.VOLTAGE_PROBE_ACT_DIFF) == 0) ||
                (string.Compare(this.m_objSensor.ToString(), SensorID.VOLTAGE_PROBE_PAS_DIFF) == 0) ||
                (string.Compare(this.m_objSensor.ToString(), SensorID.VOLTAGE_PROBE_PAS_DIFF_SAFETY_EARTHED) == 0) ||
                (string.Compare(this.m_objSensor.ToString(), SensorID.VOLTAGE_PROBE_PAS_FLOATING_DIFF) == 0) ||
                (string.Compare(this.m_objSensor.ToString(), SensorID.VOLTAGE_PROBE_PAS_SE) == 0) ||
                (string.Compare(this.m_objSensor.ToString(), SensorID.VOLTAGE_PROBE_PAS_SE_ISO) == 0) ||
                (string.Compare(this.m_objSensor.ToString(), SensorID.VOLTAGE_PROBE_PAS_SE_ISO_XT) == 0) ||
                (string.Compare(this.m_objSensor.ToString(), SensorID.VOLTAGE_TRANSFORMER) == 0);
            if (!IsVoltageProbe)
            {
                return false;
            }
            return base.Apply();
        }

        internal override void SetCurrentSensor(Sensor objSensor)
        {
            base.SetCurrentSensor(objSensor);

            // After the base has loaded the sensor, the control's current divider is read and set
            // back on it with the flag true, the same call SetMultiplier makes.
            if (this.m_VoltageProbe_settings != null)
            {
                double divider = 1.0;
                this.m_VoltageProbe_settings.GetDivider(out divider);
                this.m_VoltageProbe_settings.SetDivider(divider, true);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Going through the setter with null removes the DividerChanged handler from the
                // control.
                this.VoltageProbeSettings = null;
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(VoltageProbeLinearization));
            this.SuspendLayout();
            resources.ApplyResources(this.txtMultiplier, "txtMultiplier");
            resources.ApplyResources(this.txtOffset, "txtOffset");
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.None;
            this.Name = "VoltageProbeLinearization";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
