/*
 * Shows one check box that edits a counter sensor's reset mode. SetSettings reads the
 * CounterCtrlResetMode setting from a Sensor, ticks the box for CompareTrigger, and shows the
 * control only for frequency-counter or wattmeter-counter sensors. ApplySensor later writes the
 * box state back, or clears the setting for other sensor types. Ticking the box notifies the owner
 * given to SetOwner, so SetOwner must be called before user edits can be reported.
 */
using Perception.ILO.Engine;

namespace Perception.Sheets.Sensors.Sections.Transducersettings
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Timers;
    using System.Windows.Forms;

    using Perception.EngineCommon;
    using Perception.SensorManagement;

    internal class Counter_settings : System.Windows.Forms.UserControl
    {

        /// <summary>
        /// Set by SetOwner and null until then; while null, check-box changes notify nobody.
        /// </summary>
        protected TransducerCharacteristicsUserControl m_Owner = null;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.CheckBox cbResetAtExternalPulse;
        private System.Windows.Forms.ToolTip toolTip1;


        public Counter_settings()
        {
            InitializeComponent();
        }

        internal void SetOwner(TransducerCharacteristicsUserControl Owner)
        {
            m_Owner = Owner;
        }


        /// <summary>
        /// Only CompareTrigger ticks the box; None and any other mode clear it. Setting Checked
        /// from code raises CheckedChanged when the state flips, so calling this also notifies the
        /// owner.
        /// </summary>
        private void SetResetMode(CtrlResetMode mode)
        {
            if (mode == CtrlResetMode.CompareTrigger)
            {
                this.cbResetAtExternalPulse.Checked = true;
            }
            else
            {
                this.cbResetAtExternalPulse.Checked = false;
            }

        }

        /// <summary>
        /// This is the inverse of SetResetMode but has only two outcomes, so a mode other than
        /// CompareTrigger or None that SetSettings read in comes back as None after ApplySensor.
        /// </summary>
        private void GetResetMode(out CtrlResetMode resetMode)
        {
            if (cbResetAtExternalPulse.Checked)
            {
                resetMode = CtrlResetMode.CompareTrigger;
            }
            else
            {
                resetMode = CtrlResetMode.None;
            }
        }
        internal void SetSettings(Sensor objSensor)
        {
            // These defaults apply when the sensor is null or has no reset-mode setting: the box
            // is cleared and the control hidden.
            CtrlResetMode resetMode = CtrlResetMode.None;
            bool visible = false;

            if (objSensor != null)
            {
                object oResetMode;
                objSensor.GetSetting(PerceptionCommon.SensorSettingType.CounterCtrlResetMode, out oResetMode);
                if (oResetMode != null)
                {
                    resetMode = (CtrlResetMode)oResetMode;
                }

                visible = (objSensor.SensorType == PerceptionCommon.SensorType.FrequencyCounter)
                          || (objSensor.SensorType == PerceptionCommon.SensorType.WattmeterCounter);
            }

            SetResetMode(resetMode);
            this.Visible = visible;

            this.BringToFront();
        }

        internal void ApplySensor(Sensor objSensor)
        {
            if (objSensor == null)
            {
                return;
            }

            if (objSensor.SensorType == PerceptionCommon.SensorType.FrequencyCounter
                || objSensor.SensorType == PerceptionCommon.SensorType.WattmeterCounter)
            {
                CtrlResetMode resetMode = CtrlResetMode.None;
                GetResetMode(out resetMode);
                objSensor.SetSetting(PerceptionCommon.SensorSettingType.CounterCtrlResetMode, resetMode);
            }
            else
            {
                // A non-counter sensor has the setting cleared with null rather than left as it
                // was.
                objSensor.SetSetting(PerceptionCommon.SensorSettingType.CounterCtrlResetMode, null);
            }
        }

        private void cbResetAtExternalPulse_CheckedChanged(object sender, System.EventArgs e)
        {
            if (m_Owner != null)
            {
                m_Owner.TriggerInformationChangedEvent();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Counter_settings));
            this.cbResetAtExternalPulse = new System.Windows.Forms.CheckBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // cbResetAtExternalPulse
            // 
            resources.ApplyResources(this.cbResetAtExternalPulse, "cbResetAtExternalPulse");
            this.cbResetAtExternalPulse.Name = "cbResetAtExternalPulse";
            this.toolTip1.SetToolTip(this.cbResetAtExternalPulse, resources.GetString("cbResetAtExternalPulse.ToolTip"));
            this.cbResetAtExternalPulse.CheckedChanged += new System.EventHandler(this.cbResetAtExternalPulse_CheckedChanged);
            // 
            // Counter_settings
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.cbResetAtExternalPulse);
            this.Name = "Counter_settings";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
