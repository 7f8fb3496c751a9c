/*
 * Edits a divider value for a current-probe sensor in one text box, and carries the probe's
 * sub-type between the sensor and this control. SetSettings copies CurrentSensorSubType into
 * CurrentProbeSensorType and shows the control only when the sensor's string form equals
 * SensorID.CURRENT_PROBE; ApplySensor writes that sub-type back under the same test. The divider
 * is not written to the sensor here: callers read it through GetDivider, load it through
 * SetDivider and listen to DividerChanged. The text box remembers its text on entry and restores
 * it when validation finds an unparseable number.
 */
namespace Perception.Sheets.Sensors.Sections.Transducersettings
{
    using System;
    using System.ComponentModel;

    using Perception.SensorManagement;
    using Perception.EngineCommon;
    using static Perception.SensorManagement.CurrentSensor;
    using Perception.Core.Conversion;

    using Perception.Core;
    using System.Xml.Serialization;
    using System.Windows.Forms;

    internal class CurrentProbeAout_settings : System.Windows.Forms.UserControl
    {
        
        #region Constructors

        public CurrentProbeAout_settings()
        {
            InitializeComponent();

            // TFS# 19495, set the default sensor type as ratio
            m_CurrentProbeSensorType = CurrentSensorType.RatioNoTrigger;
        }
        #endregion

        #region Fields

        protected TransducerCharacteristicsUserControl m_Owner = null;


        /// <summary>
        /// Starts as RatioNoTrigger from the constructor. SetSettings replaces it only when the
        /// sensor is a CurrentSensor, so a sensor of another class leaves the previous sub-type in
        /// place.
        /// </summary>
        private CurrentSensorType m_CurrentProbeSensorType;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TextBox txtDividerEnumerator;
        private System.Windows.Forms.Label lblDividerRatio;
        private System.Windows.Forms.Label lblEnumerator;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Label lblDividerRatioUnits;
        #endregion

        #region Events
        /// <summary>
        /// Raised on every text change, including changes made from code by SetDivider and by the
        /// reformatting in Validating.
        /// </summary>
        internal event EventHandler DividerChanged;
        #endregion

        #region event handler

        /// <summary>
        /// Holds the text the box had when it gained focus. It starts as "1" and is the fallback
        /// that Validating restores.
        /// </summary>
        private string OldDivider = "1";
        #endregion

        #region methods

        internal void SetOwner(TransducerCharacteristicsUserControl Owner)
        {
            m_Owner = Owner;
        }
        internal void SetDivider(double divider_enumerator, bool enabled)
        {
            // Skipping while the box has focus keeps a programmatic refresh from overwriting what
            // the user is typing.
            if (txtDividerEnumerator.Focused) return;
            
            txtDividerEnumerator.Text = FloatingPoint.ConvertDoubleToStringTrimmed(divider_enumerator, 7, string.Empty).Trim();
            txtDividerEnumerator.Enabled = enabled;
        }

        internal void GetDivider(out double divider_enumerator)
        {
            // Returns whatever ConvertStringToDouble yields, so text that does not parse can come
            // back as NaN; Validating restores the old text in that case when focus leaves.
            divider_enumerator = FloatingPoint.ConvertStringToDouble(txtDividerEnumerator.Text);
        }

        private void txtDividerEnumerator_Enter(object sender, EventArgs e)
        {
            OldDivider = txtDividerEnumerator.Text;
        }

        private void txtDividerEnumerator_Validating(object sender, CancelEventArgs e)
        {
            double data = FloatingPoint.ConvertStringToDouble(txtDividerEnumerator.Text);
            if (Double.IsNaN(data))
            {
                txtDividerEnumerator.Text = OldDivider;
            }
            else
            {
                // Valid input is reformatted with the same arguments SetDivider uses, so typed and
                // loaded values look alike.
                txtDividerEnumerator.Text = FloatingPoint.ConvertDoubleToStringTrimmed(data, 7, string.Empty).Trim();
            }
        }
        

        internal void SetSettings(Sensor objSensor)
        {
            bool visible = false;

            if (objSensor != null)
            {
               
                if (objSensor is CurrentSensor)
                {
                    // set the underlying probe sensor type 
                    CurrentProbeSensorType = ((CurrentSensor)objSensor).CurrentSensorSubType;
                }

                visible = string.Compare(objSensor.ToString(), SensorID.CURRENT_PROBE) == 0;
            }


            this.Visible = visible;
                   
            this.BringToFront();
        }

        internal void ApplySensor(Sensor objSensor)
        {
            if (objSensor == null)
            {
                return;
            }
            // Both tests are needed: the cast requires a CurrentSensor, and the string test limits
            // the write to the current-probe kind that SetSettings shows the control for.
            if (objSensor is CurrentSensor && string.Compare(objSensor.ToString(), SensorID.CURRENT_PROBE) == 0)
            {
                (objSensor as CurrentSensor).CurrentSensorSubType = CurrentProbeSensorType;
            }
        }

        private void txtDividerEnumerator_TextChanged(object sender, EventArgs e)
        {
            if (DividerChanged != null)
            {
                DividerChanged(this, EventArgs.Empty);
            }
            if (m_Owner != null)
            {
                m_Owner.TriggerInformationChangedEvent();
            }
        }
        #endregion

        #region properties
        internal CurrentSensorType CurrentProbeSensorType
        {
            get
            {
                return m_CurrentProbeSensorType;
            }
            set 
            {
                m_CurrentProbeSensorType = value;
            }
        }
        #endregion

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CurrentProbeAout_settings));
            this.txtDividerEnumerator = new System.Windows.Forms.TextBox();
            this.lblDividerRatio = new System.Windows.Forms.Label();
            this.lblEnumerator = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.lblDividerRatioUnits = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // txtDividerEnumerator
            // 
            resources.ApplyResources(this.txtDividerEnumerator, "txtDividerEnumerator");
            this.txtDividerEnumerator.Name = "txtDividerEnumerator";
            this.toolTip1.SetToolTip(this.txtDividerEnumerator, resources.GetString("txtDividerEnumerator.ToolTip"));
            this.txtDividerEnumerator.TextChanged += new System.EventHandler(this.txtDividerEnumerator_TextChanged);
            this.txtDividerEnumerator.Enter += new System.EventHandler(this.txtDividerEnumerator_Enter);
            this.txtDividerEnumerator.Validating += new System.ComponentModel.CancelEventHandler(this.txtDividerEnumerator_Validating);
            // 
            // lblDividerRatio
            // 
            resources.ApplyResources(this.lblDividerRatio, "lblDividerRatio");
            this.lblDividerRatio.Name = "lblDividerRatio";
            // 
            // lblEnumerator
            // 
            resources.ApplyResources(this.lblEnumerator, "lblEnumerator");
            this.lblEnumerator.Name = "lblEnumerator";
            // 
            // lblDividerRatioUnits
            // 
            resources.ApplyResources(this.lblDividerRatioUnits, "lblDividerRatioUnits");
            this.lblDividerRatioUnits.Name = "lblDividerRatioUnits";
            // 
            // CurrentProbeAout_settings
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.lblDividerRatioUnits);
            this.Controls.Add(this.lblEnumerator);
            this.Controls.Add(this.txtDividerEnumerator);
            this.Controls.Add(this.lblDividerRatio);
            this.Name = "CurrentProbeAout_settings";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
