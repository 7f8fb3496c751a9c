/*
 * Two-point linearization for current probes with a voltage output. It reuses the base form's four
 * point boxes unchanged. Whenever a point changes or a sensor is set, the slope between the two
 * points is written into the probe settings control as its sensitivity.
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
	/// Two point linearization for current probes with voltage output.
	/// </summary>
	internal partial class TwoPointCurrentProbeVoutLinearization : TwoPointLinearization
	{
		/// <summary>
		/// Receives the computed slope; while null, UpdateSensitivity has no effect.
		/// </summary>
		private CurrentProbeVout_settings m_CurrentProbe_settings;

		public TwoPointCurrentProbeVoutLinearization()
		{
		}

		public TwoPointCurrentProbeVoutLinearization (TransducerCharacteristicsUserControl Owner) : base(Owner)
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			chkUseExcitation.Visible = false;
			lblLinearizationComment.Text = Resources.IDS_LIN_TWO_POINT_TEXT;
			lblLinearizationComment_Bold.Text = string.Empty;
			lblLinearizationComment.Visible = true;
			lblLinearizationComment_Bold.Visible = false;
			// Owner must not be null here, because its settings control is read directly.
			CurrentProbeSettings = Owner.ctrlCurrentProbeVout_settings;
		}

		internal CurrentProbeVout_settings CurrentProbeSettings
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

			// Slope (Y2 - Y1) / (X2 - X1) from the unscaled boxes: points (0 V, 0) and (5 V, 50)
			// give 10. Equal X values make the divisor zero.
			double dSensitivity = (standard[3] - standard[1]) / (standard[2] - standard[0]);

            CurrentProbeVout_settings objProbeSettings = m_CurrentProbe_settings;
			if (objProbeSettings != null)
                objProbeSettings.SetSensitivity (dSensitivity, false);
		}

		internal override bool Apply ()
		{
			if (m_objSensor == null)
				return false;
			// This form saves only for a sensor whose ToString matches
			// SensorID.VOLTAGE_PROBE_CURRENT.
			if (string.Compare (m_objSensor.ToString (), SensorID.VOLTAGE_PROBE_CURRENT) != 0)
				return false;

			return base.Apply ();
		}

		internal override void SetCurrentSensor (Sensor objSensor)
		{
			base.SetCurrentSensor (objSensor);
			// Recomputes the slope here because GetStandardArray returns null until a sensor is
			// set.
			UpdateSensitivity ();
		}
		#endregion Base Members
	}
}
