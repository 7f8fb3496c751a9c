/*
 * Connects a voltage-probe settings panel to a sensor object: SetSettings copies the probe subtype
 * and the capacitance compensation range from the sensor into the controls, and ApplySensor writes
 * them back. Capacitance is held on the sensor in farads but shown and edited in pF, so values are
 * scaled by 1e12 in each direction. The probe-type combo decides whether the compensation controls
 * are shown. Each edit that changes the panel notifies the owner set through SetOwner. Divider
 * edits also raise DividerChanged.
 */
using Perception.Core;
using System;

namespace Perception.Sheets.Sensors.Sections.Transducersettings
{
    using System;
    using System.Windows.Forms;
    using PerceptionInterfaces;
    using Perception.Core.Conversion;
    using Perception.Sheets.Sensors.Properties;
    using Perception.SensorManagement;
    using SensorSettingType = PerceptionCommon.SensorSettingType;

    /// <summary>
    /// Voltage Probe Settings User Control
    /// </summary>
    internal partial class VoltageProbe_settings : UserControl
    {
        /// <summary>
        /// Ctor
        /// </summary>
        public VoltageProbe_settings()
        { 
            this.InitializeComponent();
            // The field is assigned directly, not through VoltageProbeSensorType, so no combo item
            // is selected yet. The selection stays empty until the property is set or the user
            // picks an item.
            this.m_VoltageProbeSensorType = VoltageSensor.VoltageSensorType.PAS_SE;

            // The combo holds one wrapper per subtype. Each wrapper's ToString supplies the
            // visible text, and the property setter finds an entry by its subType.
            this.cmbProbeType.Items.Clear();
            this.cmbProbeType.Items.Add(new VoltageSensorSubTypeWrapper(VoltageSensor.VoltageSensorType.PAS_SE, Resources.IDS_PROBE_TYPE_PAS_SE));
            this.cmbProbeType.Items.Add(new VoltageSensorSubTypeWrapper(VoltageSensor.VoltageSensorType.PAS_SE_ISO, Resources.IDS_PROBE_TYPE_PAS_SE_ISO));
            this.cmbProbeType.Items.Add(new VoltageSensorSubTypeWrapper(VoltageSensor.VoltageSensorType.PAS_SE_ISO_XT, Resources.IDS_PROBE_TYPE_PAS_SE_ISO_XT));
            this.cmbProbeType.Items.Add(new VoltageSensorSubTypeWrapper(VoltageSensor.VoltageSensorType.PAS_DIFF, Resources.IDS_PROBE_TYPE_PAS_DIFF));
            this.cmbProbeType.Items.Add(new VoltageSensorSubTypeWrapper(VoltageSensor.VoltageSensorType.PAS_DIFF_SAFETY_EARTHED, Resources.IDS_PROBE_TYPE_PAS_DIFF_SAFETY_EARTHED));
            this.cmbProbeType.Items.Add(new VoltageSensorSubTypeWrapper(VoltageSensor.VoltageSensorType.PAS_FLOATING_DIFF, Resources.IDS_PROBE_TYPE_PAS_FLOATING_DIFF));
            this.cmbProbeType.Items.Add(new VoltageSensorSubTypeWrapper(VoltageSensor.VoltageSensorType.ACT_DIFF, Resources.IDS_PROBE_TYPE_ACT_DIFF));
            this.cmbProbeType.Items.Add(new VoltageSensorSubTypeWrapper(VoltageSensor.VoltageSensorType.VOLTAGE_DIVIDER, Resources.IDS_VOLTAGE_TRANSFORMER));
        }

        /// <summary>
        /// Sets the owner.
        /// </summary>
        internal void SetOwner(TransducerCharacteristicsUserControl Owner)
        {
            this.m_Owner = Owner;
        }

        /// <summary>
        /// Sets the correct divider.
        /// </summary>
        /// <param name="divider_enumerator">The divider_enumerator.</param>
        /// <param name="enabled">if set to <c>true</c> [enabled].</param>
        internal void SetDivider(double divider_enumerator, Boolean enabled)
        {
            // While the user is typing in the box, an update from outside is dropped so it does
            // not overwrite what they have entered.
            if (this.txtDividerEnumerator.Focused)
            {
                return;
            }

            // Assigning Text fires txtDividerEnumerator_TextChanged, so this call also raises
            // DividerChanged and notifies the owner.
            this.txtDividerEnumerator.Text = divider_enumerator.ConvertDoubleToStringTrimmed(7).Trim();
            this.txtDividerEnumerator.Enabled = enabled;
        }

        /// <summary>
        /// Gets the correct divider.
        /// </summary>
        /// <param name="divider_enumerator">The divider_enumerator.</param>
        internal void GetDivider(out double divider_enumerator)
        {
            // The validating handlers treat NaN from this converter as text that could not be
            // read, so a caller can get NaN here if it reads the box before validation runs.
            divider_enumerator = FloatingPoint.ConvertStringToDouble(this.txtDividerEnumerator.Text);
        }

        /// <summary>
        /// Sets the compensation.
        /// </summary>
        /// <param name="min">The min.</param>
        /// <param name="max">The max.</param>
        /// <param name="ignore">if set to <c>true</c> [ignore].</param>
        private void SetCompensation(double min, double max, Boolean ignore)
        {
            // NaN in either bound falls back to the same 30 and 50 pF defaults that SetSettings
            // starts from.
            if (Double.IsNaN(min))
            {
                min = 30;
            }

            if (Double.IsNaN(max))
            {
                max = 50;
            }

            // The checkbox means "use compensation", which is the inverse of ignore. Changing it
            // fires cbSensitivity_CheckedChanged, which enables or disables the min and max
            // fields.
            this.cbSensitivity.Checked = !ignore;

            this.txtMax.Text = max.ConvertDoubleToStringTrimmed(7, "pF").Trim();
            this.txtMin.Text = min.ConvertDoubleToStringTrimmed(7, "pF").Trim();
        }

        /// <summary>
        /// Gets the compensation.
        /// </summary>
        /// <param name="min">The min.</param>
        /// <param name="max">The max.</param>
        /// <param name="ignore">if set to <c>true</c> [ignore].</param>
        private void GetCompensation(out double min, out double max, out Boolean ignore)
        {
            min = FloatingPoint.ConvertStringToDouble(this.txtMin.Text);
            max = FloatingPoint.ConvertStringToDouble(this.txtMax.Text);

            // This inverts the checkbox again, so SetCompensation followed by GetCompensation
            // gives back the same ignore flag.
            ignore = !this.cbSensitivity.Checked;
        }

        /// <summary>
        /// Handles the Enter event of the txtDividerEnumerator control.
        /// </summary>
        private void txtDividerEnumerator_Enter(object sender, EventArgs e)
        {
            // The text as it was on entry is kept so that Validating can restore it if the new
            // input cannot be parsed.
            this.OldDivider = this.txtDividerEnumerator.Text;
        }

        /// <summary>
        /// Handles the Enter event of the txtMin control.
        /// </summary>
        private void txtMin_Enter(object sender, EventArgs e)
        {
            this.OldMin = this.txtMin.Text;
        }

        /// <summary>
        /// Handles the Enter event of the txtMax control.
        /// </summary>
        private void txtMax_Enter(object sender, EventArgs e)
        {
            this.OldMax = this.txtMax.Text;
        }


        
        /// <summary>
        /// OldDivider starts as "1", so a failed validation before any Enter event restores a
        /// divider of 1. OldMax and OldMin start as null.
        /// </summary>
        private String OldDivider = "1";
        private String OldMax;
        private String OldMin;

         /// <summary>
        /// Handles the Validating event of the txtDividerEnumerator control.
        /// </summary>
        private void txtDividerEnumerator_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // e.Cancel is never set, so focus always moves on. Bad input is reverted rather than
            // blocking the user.
            Double value = FloatingPoint.ConvertStringToDouble(this.txtDividerEnumerator.Text);

            if (double.IsNaN(value))
            {
                //Use the old value
                this.txtDividerEnumerator.Text = this.OldDivider;
                return;
            }

            // Valid input is rewritten in the control's standard trimmed form. For example, a
            // typed "2" comes back in the same format that SetDivider produces.
            this.txtDividerEnumerator.Text = value.ConvertDoubleToStringTrimmed(7).Trim();
        }

        /// <summary>
        /// Handles the Validating event of the txtMin control.
        /// </summary>
        private void txtMin_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            Double value = FloatingPoint.ConvertStringToDouble(this.txtMin.Text);

            if (double.IsNaN(value))
            {
                //Use the old value
                this.txtMin.Text = this.OldMin;
                return;
            }

            // The "pF" unit is added back here, so the box always shows a unit after leaving it,
            // even if the user typed only a number.
            this.txtMin.Text = value.ConvertDoubleToStringTrimmed(7, "pF").Trim();
        }

        /// <summary>
        /// Handles the Validating event of the txtMax control.
        /// </summary>
        private void txtMax_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            Double value = FloatingPoint.ConvertStringToDouble(this.txtMax.Text);

            if (double.IsNaN(value))
            {
                //Use the old value
                this.txtMax.Text = this.OldMax;
                return;
            }

            this.txtMax.Text = value.ConvertDoubleToStringTrimmed(7, "pF").Trim();
        }

        /// <summary>
        /// Sets the settings.
        /// </summary>
        /// <param name="objSensor">The obj sensor.</param>
        internal void SetSettings(Sensor objSensor)
        {
            // These defaults are in pF and stay in effect when the sensor is null or holds no
            // double for a bound.
            Double min = 30;
            Double max = 50;
            Boolean visible = false;

            int vZero = 0;

            if (objSensor != null)
            {
                if (objSensor is VoltageSensor)
                {
                    // Going through the property, not the field, selects the matching combo entry
                    // and runs the visibility logic. This has to happen before SetCompensation
                    // below.
                    this.VoltageProbeSensorType = ((VoltageSensor)objSensor).VoltageSensorSubType;
                }

                object setting;

                objSensor.GetSetting(global::PerceptionCommon.SensorSettingType.VoltageProbeMinCap, out setting);
                if (setting is double)
                {
                    // The stored setting is in farads. For example, 3.0e-11 becomes 30 pF for
                    // display.
                    min = ((double)setting) * 1e12;
                }

                objSensor.GetSetting(global::PerceptionCommon.SensorSettingType.VoltageProbeMaxCap, out setting);
                if (setting is double)
                {
                    max = ((double)setting) * 1e12;
                }

                objSensor.GetSetting(global::PerceptionCommon.SensorSettingType.IgnoreSensitivity, out setting);
                // Any non-zero int means ignore, which leaves the compensation checkbox unchecked.
                // A missing setting or one of another type counts as 0.
                if (setting is int)
                {
                    vZero = (int)setting;
                }

                // The panel is shown only for the eight probe and transformer IDs, matched by the
                // sensor's ToString. For any other sensor, or for null, it is hidden, but the
                // compensation fields are still reset.
                visible = objSensor.ToString() == SensorID.VOLTAGE_PROBE_ACT_DIFF ||
                    objSensor.ToString() == SensorID.VOLTAGE_PROBE_PAS_DIFF ||
                    objSensor.ToString() == SensorID.VOLTAGE_PROBE_PAS_DIFF_SAFETY_EARTHED ||
                    objSensor.ToString() == SensorID.VOLTAGE_PROBE_PAS_FLOATING_DIFF ||
                    objSensor.ToString() == SensorID.VOLTAGE_PROBE_PAS_SE ||
                    objSensor.ToString() == SensorID.VOLTAGE_PROBE_PAS_SE_ISO ||
                    objSensor.ToString() == SensorID.VOLTAGE_PROBE_PAS_SE_ISO_XT ||
                    objSensor.ToString() == SensorID.VOLTAGE_TRANSFORMER;
            }

            this.SetCompensation(min, max, vZero != 0);

            this.Visible = visible;
            this.BringToFront();
        }

        /// <summary>
        /// Applies the sensor.
        /// </summary>
        /// <param name="objSensor">The obj sensor.</param>
        internal void ApplySensor(Sensor objSensor)
        {
            if (objSensor == null)
            {
                return;
            }

            if (objSensor is VoltageSensor)
            {
                // The subtype is copied to the sensor only when it is a VoltageSensor whose ID is
                // one of the same eight shown by SetSettings.
                if (objSensor.ToString() == SensorID.VOLTAGE_PROBE_ACT_DIFF ||
                    objSensor.ToString() == SensorID.VOLTAGE_PROBE_PAS_DIFF ||
                    objSensor.ToString() == SensorID.VOLTAGE_PROBE_PAS_DIFF_SAFETY_EARTHED ||
                    objSensor.ToString() == SensorID.VOLTAGE_PROBE_PAS_FLOATING_DIFF ||
                    objSensor.ToString() == SensorID.VOLTAGE_PROBE_PAS_SE ||
                    objSensor.ToString() == SensorID.VOLTAGE_PROBE_PAS_SE_ISO ||
                    objSensor.ToString() == SensorID.VOLTAGE_PROBE_PAS_SE_ISO_XT ||
                    objSensor.ToString() == SensorID.VOLTAGE_TRANSFORMER)
                {
                    ((VoltageSensor)objSensor).VoltageSensorSubType = this.VoltageProbeSensorType;
                }
            }

            // Capacitance is written only for the five passive IDs. This mirrors the subtypes for
            // which cmbProbeType_SelectedIndexChanged shows the compensation controls, but here
            // the test is on the sensor ID, not on the combo.
            if (objSensor.ToString() == SensorID.VOLTAGE_PROBE_PAS_SE ||
                objSensor.ToString() == SensorID.VOLTAGE_PROBE_PAS_SE_ISO ||
                objSensor.ToString() == SensorID.VOLTAGE_PROBE_PAS_DIFF ||
                objSensor.ToString() == SensorID.VOLTAGE_PROBE_PAS_DIFF_SAFETY_EARTHED ||
                objSensor.ToString() == SensorID.VOLTAGE_PROBE_PAS_FLOATING_DIFF)
            {
                Double min = 30;
                Double max = 50;
                Boolean ignoreSensitivity = false;

                // The out call overwrites the defaults above. Values that cannot be parsed come
                // through as whatever the converter returns.
                this.GetCompensation(out min, out max, out ignoreSensitivity);

                // Converts pF back to farads. For example, 30 / 1e12 = 3e-11.
                objSensor.SetSetting(SensorSettingType.VoltageProbeMinCap, min / 1e12);
                objSensor.SetSetting(SensorSettingType.VoltageProbeMaxCap, max / 1e12);
                objSensor.SetSetting(SensorSettingType.IgnoreSensitivity, ignoreSensitivity ? 1 : 0);
            }
            else
            {
                // For the other probe types, the three settings are cleared with null rather than
                // left at old values.
                objSensor.SetSetting(SensorSettingType.VoltageProbeMinCap, null);
                objSensor.SetSetting(SensorSettingType.VoltageProbeMaxCap, null);
                objSensor.SetSetting(SensorSettingType.IgnoreSensitivity, null);
            }
        }

        /// <summary>
        /// Handles the TextChanged event of the txtDividerEnumerator control.
        /// </summary>
        private void txtDividerEnumerator_TextChanged(object sender, EventArgs e)
        {
            // This fires for every Text assignment, including those made by SetDivider and the
            // validating handler, not only for user typing.
            if (this.DividerChanged != null)
            {
                this.DividerChanged(this, EventArgs.Empty);
            }

            if (this.m_Owner != null)
            {
                this.m_Owner.TriggerInformationChangedEvent();
            }
        }

        /// <summary>
        /// Handles the TextChanged event of the txtMin control.
        /// </summary>
        private void txtMin_TextChanged(object sender, EventArgs e)
        {
            if (this.m_Owner != null)
            {
                this.m_Owner.TriggerInformationChangedEvent();
            }
        }

        /// <summary>
        /// Handles the TextChanged event of the txtMax control.
        /// </summary>
        private void txtMax_TextChanged(object sender, EventArgs e)
        {
            if (this.m_Owner != null)
            {
                this.m_Owner.TriggerInformationChangedEvent();
            }
        }


        /// <summary>
        /// Raised before the owner's information-changed notification on each divider text change.
        /// </summary>
        internal event EventHandler DividerChanged;

        /** Members **/
        /// <summary>
        /// the owner.
        /// </summary>
        protected TransducerCharacteristicsUserControl m_Owner;

        private VoltageSensor.VoltageSensorType m_VoltageProbeSensorType;
        internal VoltageSensor.VoltageSensorType VoltageProbeSensorType
        {
            get
            {
                return this.m_VoltageProbeSensorType;
            }
            set
            {
                this.m_VoltageProbeSensorType = value;

                // The handler is detached while the matching item is selected, so that it runs
                // exactly once, through the explicit call below.
                this.cmbProbeType.SelectedIndexChanged -= this.cmbProbeType_SelectedIndexChanged;
                foreach (VoltageSensorSubTypeWrapper wrapper in this.cmbProbeType.Items)
                {
                    // If no wrapper matches, the previous selection is kept. When none existed,
                    // the handler then falls back to index 0 and overwrites the field with that
                    // item's subtype, which is PAS_SE in the constructor's order.
                    if (wrapper.subType == this.m_VoltageProbeSensorType)
                    {
                        this.cmbProbeType.SelectedItem = wrapper;
                        break;
                    }
                }
                this.cmbProbeType.SelectedIndexChanged += this.cmbProbeType_SelectedIndexChanged;
                this.cmbProbeType_SelectedIndexChanged(this.cmbProbeType, EventArgs.Empty);
            }
        }
        
        private void cmbProbeType_SelectedIndexChanged(object sender, EventArgs e)
        {
            Boolean updateUIStateForCompensation = false;

            // Setting SelectedIndex re-enters this handler, because it is subscribed again at that
            // point. The outer call then repeats the same work for item 0.
            if (this.cmbProbeType.SelectedItem == null)
            {
                this.cmbProbeType.SelectedIndex = 0;
            }

            this.m_VoltageProbeSensorType = ((VoltageSensorSubTypeWrapper) this.cmbProbeType.SelectedItem).subType;
            // Compensation applies only to these five passive subtypes. For PAS_SE_ISO_XT,
            // ACT_DIFF and VOLTAGE_DIVIDER, the checkbox, labels and min/max boxes are hidden.
            if (this.m_VoltageProbeSensorType == VoltageSensor.VoltageSensorType.PAS_SE ||
                this.m_VoltageProbeSensorType == VoltageSensor.VoltageSensorType.PAS_SE_ISO ||
                this.m_VoltageProbeSensorType == VoltageSensor.VoltageSensorType.PAS_DIFF ||
                this.m_VoltageProbeSensorType == VoltageSensor.VoltageSensorType.PAS_DIFF_SAFETY_EARTHED ||
                this.m_VoltageProbeSensorType == VoltageSensor.VoltageSensorType.PAS_FLOATING_DIFF)
            {
                updateUIStateForCompensation = true;
            }

            this.cbSensitivity.Visible = this.lblMin.Visible = this.lblMax.Visible = this.txtMin.Visible = this.txtMax.Visible = updateUIStateForCompensation;

            if (this.m_Owner != null)
            {
                this.m_Owner.TriggerInformationChangedEvent();
            }
        }

        private void cbSensitivity_CheckedChanged(object sender, EventArgs e)
        {
            // When compensation is off, the min and max fields stay visible but cannot be edited.
            // Their text is kept and is still read by GetCompensation.
            this.lblMin.Enabled = this.lblMax.Enabled = this.txtMin.Enabled = this.txtMax.Enabled = this.cbSensitivity.Checked;
            if (this.m_Owner != null)
            {
                this.m_Owner.TriggerInformationChangedEvent();
            }
		}
	}

    /// <summary>
    /// Pairs a subtype with its display text, so the combo can show text while the code reads the
    /// subtype back from SelectedItem.
    /// </summary>
    internal class VoltageSensorSubTypeWrapper
    {
        internal VoltageSensor.VoltageSensorType subType
        {
            get;
            set;
        }
        internal String UIText
        {
            get;
            set;
        }

        internal VoltageSensorSubTypeWrapper(VoltageSensor.VoltageSensorType type, String strUItext)
        {
            this.subType = type;
            this.UIText = strUItext;
        }

        public override string ToString()
        {
            // ComboBox shows items by their ToString, so this text is what the user sees in the
            // list.
            return this.UIText;
        }
    }
}
