/*
 * Fixed first-order polynomial editor whose linearization is always the identity: coefficients 0.0
 * and 1.0 with electrical-first conversion. The constructor hides the excitation checkbox and
 * disables the order selector and the tlpPoly panel.
 */
using System;
using System.Collections.Generic;

using PerceptionCommon;

using Perception.SensorManagement;

namespace Perception.Sheets.Sensors.Sections.Linearization
{
    internal partial class Polynomial1to1Linearization : PolynomialLinearization
    {
        public Polynomial1to1Linearization()
		{
		}
        public Polynomial1to1Linearization(TransducerCharacteristicsUserControl Owner)
            : base(Owner)
        {
            InitializeComponent();
            chkUseExcitation.Visible = false;
            lblLinearizationComment.Text = Properties.Resources.IDS_LIN_POLYNOMIAL_TEXT_1TO1;
            lblLinearizationComment_Bold.Text = string.Empty;
            lblLinearizationComment.Visible = true;
            lblLinearizationComment_Bold.Visible = true;
            // Order is capped at 1 and then locked.
            nudOrder.Maximum = 1;
            lblOrder.Enabled = nudOrder.Enabled = false;
            tlpPoly.Enabled = false;


        }

        /// <summary>
        /// Incoming sensor data is ignored and replaced by the identity polynomial. Returning true
        /// keeps LinearizationBase.SetCurrentSensor from calling InitControl(true).
        /// </summary>
        protected override bool SetLinearizationSettings(SensorLinearizationType linearizationType, System.Array linearizationData, SensorLinConversionType linConversionType)
        {
            linearizationType = SensorLinearizationType.eLIN_TYPE_POLYNOMIAL;
            linConversionType = SensorLinConversionType.eLIN_CONVERSION_ELECTRICAL_FIRST;
            List<double> lstPoly = new List<double>();
            lstPoly.Add(0.0);
            lstPoly.Add(1.0);
            linearizationData = lstPoly.ToArray();
            base.SetLinearizationSettings(linearizationType, linearizationData, linConversionType);
            SetupPolynomial();

            return true;
        }
    }

}
