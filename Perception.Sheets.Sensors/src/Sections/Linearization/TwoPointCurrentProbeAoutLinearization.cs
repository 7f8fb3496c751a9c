/*
 * Two-point linearization for current probes with a current output. It reuses the base form's four
 * point boxes, forces the electrical unit to amperes and scales the electrical X values by 1000
 * when they are stored. Whenever a point changes or a sensor is set, the slope between the two
 * points is written into the probe settings control as its divider.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Resources;

using Perception.SensorManagement;
using Perception.Sheets.Sensors.Sections.Transducersettings;
using PerceptionCommon;
using Perception.Sheets.Sensors.Properties;

namespace Perception.Sheets.Sensors.Sections.Linearization
{
	/// <summary>
	/// Two point linearization for current probes with current output.
	/// </summary>
	internal partial class TwoPointCurrentProbeAoutLinearization : TwoPointLinearization
	{
		/// <summary>
		/// Receives the computed slope; while null, UpdateSensitivity has no effect, as after the
		/// parameterless constructor.
		/// </summary>
		private CurrentProbeAout_settings m_CurrentProbe_settings;

		public TwoPointCurrentProbeAoutLinearization()
		{
		}

		public TwoPointCurrentProbeAoutLinearization (TransducerCharacteristicsUserControl Owner) : base(Owner)
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			chkUseExcitation.Visible = false;
			lblLinearizationComment.Text = Resources.IDS_LIN_TWO_POINT_TEXT;
			lblLinearizationComment_Bold.Text = string.Empty;
			lblLinearizationComment.Visible = true;
			lblLinearizationComment_Bold.Visible = false;
			// Owner must not be null here, because its settings control is read directly.
			CurrentProbeSettings = Owner.ctrlCurrentProbeAout_settings;
		}

		internal CurrentProbeAout_settings CurrentProbeSettings
		{
			set
			{
				m_CurrentProbe_settings = value;
			}
		}

		#region Base Members
		internal override void TwoPointValueChanged()
		{
			base.TwoPointValueChanged ();

			UpdateSensitivity ();
		}

		void UpdateSensitivity()
		{
			System.Collections.Generic.List<double> standard = GetStandardArray (false);
			if (standard == null || standard.Count < 4)
				return;

			// Slope (Y2 - Y1) / (X2 - X1) from the unscaled boxes: points (0 A, 0) and (2 A, 100)
			// give 50. Equal X values make the divisor zero, so the result is infinite or NaN.
			double dSensitivity = (standard[3] - standard[1]) / (standard[2] - standard[0]);

            CurrentProbeAout_settings objProbeSettings = m_CurrentProbe_settings;
			if (objProbeSettings != null)
                objProbeSettings.SetDivider (dSensitivity, false);
		}

		internal override bool Apply ()
		{
			if (m_objSensor == null)
				return false;
			// This form saves only for a sensor whose ToString matches SensorID.CURRENT_PROBE.
			if (string.Compare (m_objSensor.ToString (), SensorID.CURRENT_PROBE) != 0)
				return false;

			return base.Apply ();
		}

		internal override void SetCurrentSensor (Sensor objSensor)
		{
			base.SetCurrentSensor (objSensor);
			UpdateSensitivity ();
		}

		protected override void SetUnits (string strTechnicalUnits, string strElectricalUnits)
		{
            // Any electrical unit passed in is replaced by amperes.
            strElectricalUnits = "A";
			base.SetUnits (strTechnicalUnits, strElectricalUnits);
		}

        /// <summary>
        /// GetStandardArray(true) multiplies X1 and X2 by this, and SetLinearizationSettings
        /// divides by it.
        /// </summary>
        protected override double ElectricalFactor { get { return 1000d; } }
        
        #endregion Base Members
    }
}
