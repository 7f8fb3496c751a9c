/*
 * Adds a bridge calculation panel below the two-point editor and keeps it in step. Technical units
 * are forwarded to the panel, each graph update recalculates the overall sensitivity and gain from
 * the two points, and a successful Apply also writes the bridge results to the sensor. Both
 * calculations use NominalValue, the fixed 20.0 and the owner's excitation settings.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Perception.Sheets.Sensors.Properties;

namespace Perception.Sheets.Sensors.Sections.Linearization
{
    /// <summary>Two-point linearization of a bridge or strain gage: shows the overall sensitivity and gain it gives.</summary>
    internal class TwoPointBridgeLinearization : TwoPointLinearization
    {
        private BridgeCalculations pnlBridgeCalc;

        public TwoPointBridgeLinearization()
        {
        }

        public TwoPointBridgeLinearization(TransducerCharacteristicsUserControl Owner) : base(Owner)
        {
            // The panel exists only when the control is built with an owner; otherwise it stays
            // null and the null checks below skip it.
            pnlBridgeCalc = new BridgeCalculations { Name = "pnlBridgeCalc", Dock = DockStyle.Bottom };
            Controls.Add(pnlBridgeCalc);
            chkUseExcitation.Visible = true;
            lblLinearizationComment.Text = Resources.LinearizationComment_electrNotIsPhys;
        }

        internal override void SetTechnicalUnits(string strTechnical)
        {
            base.SetTechnicalUnits(strTechnical);
            pnlBridgeCalc?.SetTechnicalUnits(strTechnical);
        }

        internal override void UpdateGraph()
        {
            base.UpdateGraph();
            // The display uses unscaled values, while Apply passes the array scaled by
            // ElectricalFactor.
            List<double> values = GetStandardArray(false);
            if (pnlBridgeCalc == null || m_Owner == null || values == null)
                return;
            pnlBridgeCalc.CalcOverAllExitationAndGain(values, NominalValue, 20.0, m_Owner.Excitation, m_Owner.MeasureExcitationInVolts);
        }

        internal override bool Apply()
        {
            bool bRet = base.Apply();
            // Bridge values are written only after the base Apply succeeded.
            if (bRet && m_Owner != null)
                BridgeCalculations.Apply(m_objSensor, GetStandardArray(true), NominalValue, 20.0, m_Owner.Excitation, m_Owner.MeasureExcitationInVolts);
            return bRet;
        }

        private double NominalValue
        {
            // The larger absolute value of the two converted range ends: for example, ends
            // converting to -2 and 1.5 give 2.
            get { return Math.Max(Math.Abs(ConvertElectrical(m_dTechnicalRangeTo)), Math.Abs(ConvertElectrical(m_dTechnicalRangeFrom))); }
        }
    }
}
