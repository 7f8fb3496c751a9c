/*
 * Zero/span linearization panel for bridge sensors, holding a BridgeCalculations child panel. Zero
 * is fixed at 0 and disabled, sensitivity stays editable, and the unit and comment labels are
 * taken from resources. Technical units are passed on to the child panel. UpdateGraph and Apply
 * each take the standard array, the larger absolute end of the converted technical range, the
 * constant 20.0 and the owner's excitation settings, and hand them to the child panel's
 * CalcOverAllExitationAndGain or to the static BridgeCalculations.Apply.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Perception.Core.Conversion;
using Perception.Sheets.Sensors.Properties;
using PerceptionCommon;

namespace Perception.Sheets.Sensors.Sections.Linearization
{
    internal class ZeroSpanBridgeLinearization : ZeroSpanLinearization
    {
        private IContainer components;
        /// <summary>
        /// Created only in InitializeComponent, which only the owner constructor calls; after the
        /// parameterless constructor this field stays null.
        /// </summary>
        private BridgeCalculations pnlBridgeCalc;

        public ZeroSpanBridgeLinearization()
        {
        }

        public ZeroSpanBridgeLinearization(TransducerCharacteristicsUserControl Owner) : base(Owner)
        {
            this.InitializeComponent();

            // Unlike the 1:1 panel, this one shows the excitation option and both comment labels.
            this.chkUseExcitation.Visible = true;

            this.lblLinearizationComment.Text = Resources.LinearizationComment_electrNotIsPhys;
            this.lblLinearizationComment_Bold.Text = Resources.IDS_LIN_ZERO_SPAN_BRIDGE_FORMULA;

            this.lblZeroUnits.Text = Resources.IDS_MV_PER_VESC;
            this.lblSensitivityUnits.Text = Resources.IDS_MV_PER_VESC_NOM;

            this.lblLinearizationComment.Visible = true;
            this.lblLinearizationComment_Bold.Visible = true;

            txtZero.Enabled = false;
            txtSensitivity.Enabled = true;
        }

        protected override void SetUnitsAndTexts()
        {
            // The text is reformatted only when it parses; a NaN result leaves the user's text as
            // typed.
            double dSensitivity = FloatingPoint.ConvertStringToDouble(this.txtSensitivity.Text);
            if (!double.IsNaN(dSensitivity))
            {
                this.txtSensitivity.Text = FloatingPoint.ConvertDoubleToStringTrimmed(dSensitivity, 7, this.lblSensitivityUnits.Text).Trim();
            }

            // Zero is always rewritten as 0, whatever was stored.
            this.txtZero.Text = FloatingPoint.ConvertDoubleToStringTrimmed(0, 7, this.lblZeroUnits.Text).Trim();
        }

        internal override void SetTechnicalUnits(string strTechnical)
        {
            base.SetTechnicalUnits(strTechnical);

            this.pnlBridgeCalc.SetTechnicalUnits(strTechnical);
        }

        internal override void UpdateGraph()
        {
            base.UpdateGraph();

            System.Collections.Generic.List<double> dats = this.GetStandardArray(false);
            // The range argument is the larger magnitude of the two converted range ends: ends
            // that convert to -2 and 1 give max(2, 1) = 2.
            this.pnlBridgeCalc.CalcOverAllExitationAndGain(dats,
                Math.Max(Math.Abs(this.ConvertElectrical(this.m_dTechnicalRangeTo)),
                Math.Abs(this.ConvertElectrical(this.m_dTechnicalRangeFrom))),
                20.0,
                this.m_Owner.Excitation,
                this.m_Owner.MeasureExcitationInVolts);
        }

        internal override bool Apply()
        {
            // The base result is kept and returned, but the bridge values are applied whether the
            // base succeeded or not.
            bool bRet = base.Apply();
            // This uses GetStandardArray(true), whereas UpdateGraph uses GetStandardArray(false);
            // the range, 20.0 and excitation arguments match those in UpdateGraph.
            BridgeCalculations.Apply(
                this.m_objSensor,
                this.GetStandardArray(true),
                Math.Max(Math.Abs(this.ConvertElectrical(this.m_dTechnicalRangeTo)), Math.Abs(this.ConvertElectrical(this.m_dTechnicalRangeFrom))),
                20.0,
                this.m_Owner.Excitation,
                this.m_Owner.MeasureExcitationInVolts);
            return bRet;
        }

        protected override bool SetLinearizationSettings(SensorLinearizationType linearizationType, Array linearizationData, SensorLinConversionType linConversionType)
        {
            // The base loads the stored settings first, and zero is then forced back to 0.
            bool bRet = base.SetLinearizationSettings(linearizationType, linearizationData, linConversionType);
            this.txtZero.Text = FloatingPoint.ConvertDoubleToStringTrimmed(0, 7, this.lblZeroUnits.Text).Trim();
            return bRet;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The child panel is set to index 0 of the control collection, which puts it at the front
        /// of the z-order over the inherited controls.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ZeroSpanBridgeLinearization));
            this.pnlBridgeCalc = new BridgeCalculations();
            this.SuspendLayout();
            // 
            // pnlBridgeCalc
            // 
            resources.ApplyResources(this.pnlBridgeCalc, "pnlBridgeCalc");
            this.pnlBridgeCalc.Name = "pnlBridgeCalc";

            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.None;
            this.Controls.Add(this.pnlBridgeCalc);
            this.Name = "ZeroSpanBridgeLinearization";
            this.Controls.SetChildIndex(this.pnlBridgeCalc, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
