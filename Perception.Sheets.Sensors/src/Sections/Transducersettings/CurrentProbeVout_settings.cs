/*
 * Edits a voltage-output current probe's sensitivity and phase shift, each as a text box paired
 * with a unit list. Values cross the interface in fixed units, A/V for sensitivity and µs for
 * phase shift. The Set and Get methods convert to or from the unit on screen, by reciprocal for
 * sensitivity and by a factor of 1000 for phase shift. Each text box's Modified flag records
 * whether the user typed the current text; the TextChanged, Leave and Validating handlers maintain
 * it. A unit change converts the text only when that flag is clear; otherwise the typed number is
 * kept and read in the new unit. SetSettings and ApplySensor move only the phase shift;
 * sensitivity flows through SetSensitivity, GetSensitivity and SensitivityChanged.
 */
namespace Perception.Sheets.Sensors.Sections.Transducersettings
{
    using System;
    using System.ComponentModel;

    using Perception.SensorManagement;
    using Perception.EngineCommon;
    using Perception.Core.Conversion;
    using Perception.Core;
    using System.Xml.Serialization;
    using System.Windows.Forms;

    /// <summary>
    /// Pairs an integer with display text. A ComboBox holding one of these shows UserFriendlyText,
    /// because the list displays each item through ToString.
    /// </summary>
    internal class ComboBoxIntFormatter
    {
        public ComboBoxIntFormatter(int intValue, string userFriendlyText)
        {
            Value = intValue;
            UserFriendlyText = userFriendlyText;
        }

        internal int Value { get; set; }
        internal string UserFriendlyText { get; set; }


        public override string ToString()
        {
            return this.UserFriendlyText;
        }
    }

    /// <summary>
    /// Works the same way as ComboBoxIntFormatter, but for a bool value.
    /// </summary>
    internal class ComboBoxBoolFormatter
    {
        public ComboBoxBoolFormatter(bool boolValue, string userFriendlyText)
        {
            Value = boolValue;
            UserFriendlyText = userFriendlyText;
        }

        internal bool Value { get; set; }
        internal string UserFriendlyText { get; set; }


        public override string ToString()
        {
            return this.UserFriendlyText;
        }
    }



    internal class CurrentProbeVout_settings : System.Windows.Forms.UserControl
    {
        #region member constants

        /// <summary>
        /// Each of these strings is both a combo item and the key that the code compares the
        /// combo's Text against, so renaming one also changes the matching.
        /// </summary>
        const string MicroSeconds = "µs";
        const string NanoSeconds = "ns";

        const string VoltsPerAmpere = "V/A";
        const string AmperePerVolts = "A/V";
        #endregion

        #region constructor
        public CurrentProbeVout_settings()
        {
            InitializeComponent();
            this.cmbPhaseShiftUnit.Items.Add(MicroSeconds);
            this.cmbPhaseShiftUnit.Items.Add(NanoSeconds);

            // Both stored indexes start at the default units, µs and A/V, so the first
            // SelectionChangeCommitted can tell whether the unit actually changed.
            this.m_nSelectedPhaseShiftUnitIndex = this.cmbPhaseShiftUnit.SelectedIndex = cmbPhaseShiftUnit.FindStringExact(MicroSeconds);

            this.cmbSensitivityUnit.Items.Add(VoltsPerAmpere);
            this.cmbSensitivityUnit.Items.Add(AmperePerVolts);

            this.m_nSelectedSensUnitIndex = this.cmbSensitivityUnit.SelectedIndex = cmbSensitivityUnit.FindStringExact(AmperePerVolts);
        }
        #endregion

        #region fields

        protected TransducerCharacteristicsUserControl m_Owner = null;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TextBox txtSensitivity;
        private System.Windows.Forms.Label lblSensitivity;
        private System.Windows.Forms.TextBox txtPhaseShift;
        private System.Windows.Forms.ComboBox cmbPhaseShiftUnit;
        private System.Windows.Forms.Label lblPhaseShift;
        private System.Windows.Forms.ComboBox cmbSensitivityUnit;
        private System.Windows.Forms.ToolTip toolTip1;

        // member vars for comboboxes
        private int m_nSelectedSensUnitIndex = -1;
        /// <summary>
        /// Holds the unit index the phase-shift text is currently expressed in. It is kept apart
        /// from SelectedIndex so that a committed selection can be compared against it.
        /// </summary>
        private int m_nSelectedPhaseShiftUnitIndex = -1;
        #endregion

        #region event handlers

        /// <summary>
        /// Raised on each sensitivity text change, and also when the unit changes while the text
        /// holds a user-typed value.
        /// </summary>
        internal event EventHandler SensitivityChanged;

        #endregion

        #region methods

        internal void SetOwner(TransducerCharacteristicsUserControl Owner)
        {
            m_Owner = Owner;
        }
        internal void SetSensitivity(double sensitivity, bool enabled)
        {
            // Skipping while the box has focus keeps a refresh from overwriting what the user is
            // typing.
            if (txtSensitivity.Focused) return;

            // The caller passes A/V; when V/A is shown, the reciprocal is displayed instead, so 2
            // A/V appears as 0.5.
            if (this.cmbSensitivityUnit.Text.Equals(VoltsPerAmpere))
            {
                 sensitivity = this.ReciProc(sensitivity);
            }
            
            this.txtSensitivity.Text = FloatingPoint.ConvertDoubleToStringTrimmed(sensitivity, 7, this.cmbSensitivityUnit.Text).Trim();
            this.txtSensitivity.Enabled = enabled;            
        }

        internal void GetSensitivity(out double sensitivity)
        {
            double returnSensitivity = FloatingPoint.ConvertStringToDouble(txtSensitivity.Text);

            // Converts back to A/V, so the caller receives A/V whichever unit is shown.
            if (this.cmbSensitivityUnit.Text.Equals(VoltsPerAmpere))
            {
                returnSensitivity = this.ReciProc(returnSensitivity);
            }

            sensitivity = returnSensitivity;
        }

        private void SetPhaseShift(double phaseShift)
        {
            // NaN arrives when SetSettings runs with a null sensor, and is displayed as 0.
            if (Double.IsNaN(phaseShift))
            {
                phaseShift = 0;
            }

            // The value is stored in µs; a nanosecond display multiplies it by 1000, so 0.25 µs
            // shows as 250.
            if (cmbPhaseShiftUnit.Text.Equals(NanoSeconds))
            {
                phaseShift = this.MicroToNano(phaseShift);
            }

            this.txtPhaseShift.Text = phaseShift.ToString();            
        }

        private void GetPhaseShift(out double phaseShift)
        {
            double returnPhaseShift = FloatingPoint.ConvertStringToDouble(txtPhaseShift.Text);

            // Reverses SetPhaseShift: 250 typed with ns selected returns 0.25 µs.
            if (cmbPhaseShiftUnit.Text.Equals(NanoSeconds))
            {
                returnPhaseShift = this.NanoToMicro(returnPhaseShift);
            }

            phaseShift = returnPhaseShift;
        }

        #endregion

        #region converter methods

        private double NanoToMicro(double value)
        {
            return value * 0.001d;
        }

        private double MicroToNano(double value)
        {
            return value * 1000d;
        }

        private double ReciProc(double value)
        {
            return 1d / value;
        }

        /// <summary>
        /// unit is the newly selected one, while the text still holds the number in the old unit.
        /// Choosing µs therefore divides by 1000 (250 becomes 0.25), choosing ns multiplies, and
        /// any other string gives NaN.
        /// </summary>
        private double FactorSwitch(string unit)
        {
            double returnValue = Double.NaN;

            switch (unit)
            {
                case MicroSeconds:
                    returnValue = NanoToMicro(FloatingPoint.ConvertStringToDouble(this.txtPhaseShift.Text));
                    break;

                case NanoSeconds:
                    returnValue = MicroToNano(FloatingPoint.ConvertStringToDouble(this.txtPhaseShift.Text));
                    break;
            }

            return returnValue;
        }


        private double UnitSwitch(string unit)
        {
            double returnValue = Double.NaN;

            switch (unit)
            {
                case VoltsPerAmpere:
                    returnValue = NanoToMicro(FloatingPoint.ConvertStringToDouble(this.txtPhaseShift.Text));
                    break;

                case AmperePerVolts:
                    returnValue = MicroToNano(FloatingPoint.ConvertStringToDouble(this.txtPhaseShift.Text));
                    break;

                default:
                    break;
            }

            return returnValue;
        }


        #endregion

        #region UI event handlers

        private void cmbPhaseShiftUnit_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (this.m_nSelectedPhaseShiftUnitIndex == this.cmbPhaseShiftUnit.SelectedIndex)    // Unit wasn't changed
            {
                return;
            }

            // The new unit is recorded before any conversion, so a repeated commit of the same
            // unit does nothing.
            this.m_nSelectedPhaseShiftUnitIndex = this.cmbPhaseShiftUnit.SelectedIndex;
            // Text with the flag clear was loaded or converted by code, so it is converted to keep
            // the same quantity. Text the user typed is left as it is and read in the new unit.
            if (!this.txtPhaseShift.Modified)
            {
                // Convert text field to the new factor
                double factor = FloatingPoint.ConvertStringToDouble(FactorSwitch(this.cmbPhaseShiftUnit.Text).ToString());
                this.txtPhaseShift.Text = FloatingPoint.ConvertDoubleToStringTrimmed(factor, 7, this.cmbPhaseShiftUnit.Text).Trim();
            }
        }

        private void cmbSensitivityUnit_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (this.m_nSelectedSensUnitIndex == this.cmbSensitivityUnit.SelectedIndex)  // Unit wasn't changed
            {
                return;
            }

            this.m_nSelectedSensUnitIndex = this.cmbSensitivityUnit.SelectedIndex;

            if (!this.txtSensitivity.Modified)
            {
                // Convert text field to new unit (A/V > V/A et v.v)

                double reciprocal = this.ReciProc(FloatingPoint.ConvertStringToDouble(this.txtSensitivity.Text));

                // Example: 4 shown under A/V becomes 0.25 when V/A is chosen. The text change this
                // causes raises SensitivityChanged through TextChanged.
                this.txtSensitivity.Text = FloatingPoint.ConvertDoubleToStringTrimmed(reciprocal, 7, this.cmbSensitivityUnit.Text).Trim();
            }
            else if (this.SensitivityChanged != null) // if modified by user 
            {
                // The text does not change in this branch, so no TextChanged fires. The event is
                // raised directly because the same number now means a different sensitivity.
                this.SensitivityChanged(this, System.EventArgs.Empty);
            }
        }


        private void txtPhaseShift_Validating(object sender, CancelEventArgs e)
        {
            bool isModified = this.txtPhaseShift.Modified;
            double phase = FloatingPoint.ConvertStringToDouble(this.txtPhaseShift.Text);

            // Unparseable input becomes 0 and is marked modified, so a following unit change keeps
            // the 0 instead of converting it.
            if (double.IsNaN(phase))
            {
                isModified = true;
                phase = 0;
            }

            this.txtPhaseShift.Text = FloatingPoint.ConvertDoubleToStringTrimmed(phase, 7, this.cmbPhaseShiftUnit.Text).Trim();
            this.txtPhaseShift.Modified = isModified;   // The value isn't reset to the default value, so the flag stays the same as before
        }

        private void txtSensitivity_Validating(object sender, CancelEventArgs e)
        {
            bool isModified = this.txtSensitivity.Modified;
            double sensitivity = FloatingPoint.ConvertStringToDouble(this.txtSensitivity.Text);

            // The same rule as for the phase shift applies: NaN becomes 0 and is marked modified.
            if (Double.IsNaN(sensitivity))
            {
                sensitivity = 0;
                isModified = true;
            }

            this.txtSensitivity.Text = FloatingPoint.ConvertDoubleToStringTrimmed(sensitivity, 7, this.cmbSensitivityUnit.Text).Trim();
            this.txtSensitivity.Modified = isModified;   // The value isn't reset to the default value, so the flag stays the same as before
        }
                
        private void txtPhaseShift_Leave(object sender, EventArgs e)
        {
            // The flag survives only if the paired unit list has focus at this point. A value just
            // typed is then reinterpreted rather than converted when the unit is changed.
            if (!this.cmbPhaseShiftUnit.Focused)
            {
                this.txtPhaseShift.Modified = false;
            }
        }
        #endregion

        #region exposed methods
        internal void SetSettings(Sensor objSensor)
        {
            double phaseShift = Double.NaN;

            Boolean visible = false;

            if (objSensor != null)
            {
                object objPhaseShift;
                objSensor.GetSetting(PerceptionCommon.SensorSettingType.CurrentProbeOffsetOutput, out objPhaseShift);
                phaseShift = System.Convert.ToDouble(objPhaseShift);
                // The control is shown only when the sensor's string form equals
                // SensorID.VOLTAGE_PROBE_CURRENT.
                visible = string.Compare(objSensor.ToString(), SensorID.VOLTAGE_PROBE_CURRENT) == 0;
            }
            SetPhaseShift(phaseShift);
            this.Visible = visible;

            this.BringToFront();
        }

        internal void ApplySensor(Sensor objSensor)
        {
            if (objSensor == null)
            {
                return;
            }

            if (string.Compare(objSensor.ToString(), SensorID.VOLTAGE_PROBE_CURRENT) == 0)
            {
                double phase = double.NaN;
                GetPhaseShift(out phase);
                objSensor.SetSetting(PerceptionCommon.SensorSettingType.CurrentProbeOffsetOutput, phase);
            }
            else
            {
                // Any other sensor kind has the setting cleared with null.
                objSensor.SetSetting(PerceptionCommon.SensorSettingType.CurrentProbeOffsetOutput, null);
            }
        }

        #endregion
        private void txtSensitivity_TextChanged(object sender, EventArgs e)
        {
            // If neither the box nor its unit list has focus, code set the text, so the flag
            // clears. Typing in the box sets the flag. While the unit list has focus, the flag is
            // left as it was.
            if(this.txtSensitivity.Focused == false && this.cmbSensitivityUnit.Focused == false)
            {
                this.txtSensitivity.Modified = false;
            }
            else if(this.txtSensitivity.Focused == true)
            {
                this.txtSensitivity.Modified = true;
            }

            if (this.SensitivityChanged != null)
            {
                this.SensitivityChanged(this, System.EventArgs.Empty);
            }
            if (m_Owner != null)
            {
                m_Owner.TriggerInformationChangedEvent();
            }
        }

        private void txtSensitivity_Leave(object sender, EventArgs e)
        {
            if (!this.cmbSensitivityUnit.Focused)
            {
                this.txtSensitivity.Modified = false;
            }
        }

        /// <summary>
        /// Follows the same flag rules as the sensitivity box, but only the owner is notified;
        /// there is no phase-shift event.
        /// </summary>
        private void txtPhaseShift_TextChanged(object sender, EventArgs e)
        {
            if (this.txtPhaseShift.Focused == false && this.cmbPhaseShiftUnit.Focused == false)
            {
                this.txtPhaseShift.Modified = false;
            }
            else if (this.txtPhaseShift.Focused == true)
            {
                this.txtPhaseShift.Modified = true;
            }
            if (m_Owner != null)
            {
                m_Owner.TriggerInformationChangedEvent();
            }
        }

        /// <summary>
        /// Leaving the unit list for anywhere other than its text box ends the edit, so the next
        /// unit change converts the text again.
        /// </summary>
        private void cmbPhaseShiftUnit_Leave(object sender, EventArgs e)
        {
            if (!this.txtPhaseShift.Focused)
            {
                this.txtPhaseShift.Modified = false;
            }
        }

        private void cmbSensitivityUnit_Leave(object sender, EventArgs e)
        {
            if (!this.txtSensitivity.Focused)
            {
                this.txtSensitivity.Modified = false;
            }
        }

        /// <summary>
        /// Unit changes notify the owner even when the value text stays the same.
        /// </summary>
        private void cmbSensitivityUnit_TextChanged(object sender, EventArgs e)
        {
            if (m_Owner != null)
            {
                m_Owner.TriggerInformationChangedEvent();
            }
        }

        private void cmbPhaseShiftUnit_TextChanged(object sender, EventArgs e)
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CurrentProbeVout_settings));
            this.txtSensitivity = new System.Windows.Forms.TextBox();
            this.lblSensitivity = new System.Windows.Forms.Label();
            this.txtPhaseShift = new System.Windows.Forms.TextBox();
            this.cmbPhaseShiftUnit = new System.Windows.Forms.ComboBox();
            this.lblPhaseShift = new System.Windows.Forms.Label();
            this.cmbSensitivityUnit = new System.Windows.Forms.ComboBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // txtSensitivity
            // 
            resources.ApplyResources(this.txtSensitivity, "txtSensitivity");
            this.txtSensitivity.Name = "txtSensitivity";
            this.toolTip1.SetToolTip(this.txtSensitivity, resources.GetString("txtSensitivity.ToolTip"));
            this.txtSensitivity.TextChanged += new System.EventHandler(this.txtSensitivity_TextChanged);
            this.txtSensitivity.Leave += new System.EventHandler(this.txtSensitivity_Leave);
            this.txtSensitivity.Validating += new System.ComponentModel.CancelEventHandler(this.txtSensitivity_Validating);
            // 
            // lblSensitivity
            // 
            resources.ApplyResources(this.lblSensitivity, "lblSensitivity");
            this.lblSensitivity.Name = "lblSensitivity";
            // 
            // txtPhaseShift
            // 
            resources.ApplyResources(this.txtPhaseShift, "txtPhaseShift");
            this.txtPhaseShift.Name = "txtPhaseShift";
            this.toolTip1.SetToolTip(this.txtPhaseShift, resources.GetString("txtPhaseShift.ToolTip"));
            this.txtPhaseShift.TextChanged += new System.EventHandler(this.txtPhaseShift_TextChanged);
            this.txtPhaseShift.Leave += new System.EventHandler(this.txtPhaseShift_Leave);
            this.txtPhaseShift.Validating += new System.ComponentModel.CancelEventHandler(this.txtPhaseShift_Validating);
            // 
            // cmbPhaseShiftUnit
            // 
            this.cmbPhaseShiftUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbPhaseShiftUnit.FormattingEnabled = true;
            resources.ApplyResources(this.cmbPhaseShiftUnit, "cmbPhaseShiftUnit");
            this.cmbPhaseShiftUnit.Name = "cmbPhaseShiftUnit";
            this.toolTip1.SetToolTip(this.cmbPhaseShiftUnit, resources.GetString("cmbPhaseShiftUnit.ToolTip"));
            this.cmbPhaseShiftUnit.SelectionChangeCommitted += new System.EventHandler(this.cmbPhaseShiftUnit_SelectionChangeCommitted);
            this.cmbPhaseShiftUnit.TextChanged += new System.EventHandler(this.cmbPhaseShiftUnit_TextChanged);
            this.cmbPhaseShiftUnit.Leave += new System.EventHandler(this.cmbPhaseShiftUnit_Leave);
            // 
            // lblPhaseShift
            // 
            resources.ApplyResources(this.lblPhaseShift, "lblPhaseShift");
            this.lblPhaseShift.Name = "lblPhaseShift";
            // 
            // cmbSensitivityUnit
            // 
            this.cmbSensitivityUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSensitivityUnit.FormattingEnabled = true;
            resources.ApplyResources(this.cmbSensitivityUnit, "cmbSensitivityUnit");
            this.cmbSensitivityUnit.Name = "cmbSensitivityUnit";
            this.toolTip1.SetToolTip(this.cmbSensitivityUnit, resources.GetString("cmbSensitivityUnit.ToolTip"));
            this.cmbSensitivityUnit.SelectionChangeCommitted += new System.EventHandler(this.cmbSensitivityUnit_SelectionChangeCommitted);
            this.cmbSensitivityUnit.TextChanged += new System.EventHandler(this.cmbSensitivityUnit_TextChanged);
            this.cmbSensitivityUnit.Leave += new System.EventHandler(this.cmbSensitivityUnit_Leave);
            // 
            // CurrentProbeVout_settings
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.cmbPhaseShiftUnit);
            this.Controls.Add(this.cmbSensitivityUnit);
            this.Controls.Add(this.txtPhaseShift);
            this.Controls.Add(this.txtSensitivity);
            this.Controls.Add(this.lblPhaseShift);
            this.Controls.Add(this.lblSensitivity);
            this.Name = "CurrentProbeVout_settings";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
