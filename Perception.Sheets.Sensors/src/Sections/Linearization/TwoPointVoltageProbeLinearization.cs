/*
 * Two-point linearization panel for voltage-probe sensors that turns its two calibration points
 * into a divider and pushes that divider to the owner's voltage-probe settings control. When a
 * point value changes or a new sensor is set, the base behaviour runs first and the divider is
 * then recomputed from the standard array. Apply reaches the base apply only when the current
 * sensor's string form equals one of the voltage-probe or voltage-transformer IDs. Only the
 * constructor that takes an owner wires up the settings control; the parameterless one leaves it
 * null, so divider updates are skipped.
 */
using System;
using System.Collections.Generic;
using Perception.SensorManagement;
using Perception.Sheets.Sensors.Properties;
using Perception.Sheets.Sensors.Sections.Transducersettings;

namespace Perception.Sheets.Sensors.Sections.Linearization
{
    internal class TwoPointVoltageProbeLinearization : TwoPointLinearization
    {
        /// <summary>
        /// Target for the computed divider; it stays null after the parameterless constructor, and
        /// the only write to it in UpdateDivider goes through a null-conditional call.
        /// </summary>
        private VoltageProbe_settings m_VoltageProbe_settings;
        private System.ComponentModel.IContainer components;
        public TwoPointVoltageProbeLinearization()
        {
        }
        public TwoPointVoltageProbeLinearization(TransducerCharacteristicsUserControl Owner) : base(Owner)
        {
            InitializeComponent();
            // The excitation option is hidden and only the plain comment label is shown, with the
            // bold label emptied and hidden.
            this.chkUseExcitation.Visible = false;
            this.lblLinearizationComment.Text = Resources.IDS_LIN_TWO_POINT_TEXT;
            this.lblLinearizationComment_Bold.Text = string.Empty;
            this.lblLinearizationComment.Visible = true;
            this.lblLinearizationComment_Bold.Visible = false;

            this.VoltageProbeSettings = Owner.ctrlVoltageProbe_settings;
        }

        internal VoltageProbe_settings VoltageProbeSettings
        {
            set
            {
                this.m_VoltageProbe_settings = value;
            }
        }

        internal override void TwoPointValueChanged()
        {
            base.TwoPointValueChanged();
            this.UpdateDivider();
        }

        private void UpdateDivider()
        {
            // The array is read as two points, indices 0 and 1 for the first and 2 and 3 for the
            // second; for example 0, 0, 1, 100 gives (100 - 0) / (1 - 0) = 100.
            List<double> standardArray = this.GetStandardArray(false);
            // With no array or fewer than four values nothing is sent, so the settings keep their
            // previous divider.
            if ((standardArray == null) || (standardArray.Count < 4))
            {
                return;
            }
            // This is double arithmetic, so equal values at indices 2 and 0 yield infinity or NaN
            // rather than an exception, and that value is passed on.
            double divider = (standardArray[3] - standardArray[1]) / (standardArray[2] - standardArray[0]);
            this.m_VoltageProbe_settings?.SetDivider(divider, false);
        }

        internal override bool Apply()
        {
            if (this.m_objSensor == null)
            {
                return false;
            }
            // Each check calls ToString on the sensor and compares the result with string.Compare;
            // any other sensor makes Apply return false without applying.
            bool IsVoltageProbe = (string.Compare(this.m_objSensor.ToString(), SensorID.VOLTAGE_PROBE_ACT_DIFF) == 0) || (string.Compare(this.m_objSensor.ToString(), SensorID.VOLTAGE_PROBE_PAS_DIFF) == 0) || (string.Compare(this.m_objSensor.ToString(), SensorID.VOLTAGE_PROBE_PAS_DIFF_SAFETY_EARTHED) == 0) || (string.Compare(this.m_objSensor.ToString(), SensorID.VOLTAGE_PROBE_PAS_FLOATING_DIFF) == 0) || (string.Compare(this.m_objSensor.ToString(), SensorID.VOLTAGE_PROBE_PAS_SE) == 0) || (string.Compare(this.m_objSensor.ToString(), SensorID.VOLTAGE_PROBE_PAS_SE_ISO) == 0) || (string.Compare(this.m_objSensor.ToString(), SensorID.VOLTAGE_PROBE_PAS_SE_ISO_XT) == 0) || (string.Compare(this.m_objSensor.ToString(), SensorID.VOLTAGE_TRANSFORMER) == 0);
            if (!IsVoltageProbe)
            {
                return false;
            }

            return base.Apply();
        }

        internal override void SetCurrentSensor(Sensor objSensor)
        {
            base.SetCurrentSensor(objSensor);

            // Runs after the base has loaded the new sensor, so the divider is computed from that
            // sensor's points.
            this.UpdateDivider();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}
