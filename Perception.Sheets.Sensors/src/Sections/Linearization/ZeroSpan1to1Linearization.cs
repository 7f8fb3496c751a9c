/*
 * Zero/span linearization panel for a fixed 1:1 conversion: the zero field always shows 0 and the
 * sensitivity field always shows 1, both are disabled, and the excitation option is hidden.
 * Refreshing units and loading settings rewrite these two fields with the same constants, so
 * stored linearization data never reaches them. The sensitivity unit label is built from the
 * technical and electrical unit strings.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Perception.Core.Conversion;
using Perception.Sheets.Sensors.Properties;
using PerceptionCommon;

namespace Perception.Sheets.Sensors.Sections.Linearization
{
    internal class ZeroSpan1to1Linearization : ZeroSpanLinearization
    {
        private IContainer components;

        public ZeroSpan1to1Linearization()
        {
        }

        public ZeroSpan1to1Linearization(TransducerCharacteristicsUserControl Owner) : base(Owner)
        {
            this.InitializeComponent();

            this.chkUseExcitation.Visible = false;

            this.lblLinearizationComment.Text = Resources.IDS_LIN_ZERO_SPAN_TEXT_1TO1;
            this.lblLinearizationComment_Bold.Text = string.Empty;
            this.lblLinearizationComment.Visible = true;
            this.lblLinearizationComment_Bold.Visible = false;

            // Both fields are disabled, so the user cannot change the fixed values.
            txtZero.Enabled = false;
            txtSensitivity.Enabled = false;
        }

        protected override void SetUnitsAndTexts()
        {
            // Technical units "N" and electrical units "V" give the label "N / V".
            this.lblSensitivityUnits.Text = this.m_strTechnicalunits + " / " + this.m_strElectricalUnits;
            this.lblZeroUnits.Text = this.m_strTechnicalunits;

            // The values are formatted after the labels are set, so each string is built with the
            // new unit text.
            this.txtSensitivity.Text = FloatingPoint.ConvertDoubleToStringTrimmed(1.0, 7, this.lblSensitivityUnits.Text).Trim();
            this.txtZero.Text = FloatingPoint.ConvertDoubleToStringTrimmed(0, 7, this.lblZeroUnits.Text).Trim();
        }

        /// <summary>
        /// Ignores all three arguments, does not call the base, and always returns true after
        /// resetting the two fields to 0 and 1.
        /// </summary>
        protected override bool SetLinearizationSettings(SensorLinearizationType linearizationType, Array linearizationData, SensorLinConversionType linConversionType)
        {
            this.txtZero.Text = FloatingPoint.ConvertDoubleToStringTrimmed(0, 7, this.lblZeroUnits.Text).Trim();
            this.txtSensitivity.Text = FloatingPoint.ConvertDoubleToStringTrimmed(1.0, 7, this.lblSensitivityUnits.Text).Trim();
            return true;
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ZeroSpan1to1Linearization));
            this.SuspendLayout();

            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.None;
            this.Name = "ZeroSpan1to1Linearization";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
