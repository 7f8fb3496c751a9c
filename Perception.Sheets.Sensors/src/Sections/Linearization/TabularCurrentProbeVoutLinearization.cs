using System;
using Perception.SensorManagement;
using Perception.Controls;
using System.Collections.Generic;

namespace Perception.Sheets.Sensors.Sections.Linearization
{
	internal class TabularCurrentProbeVoutLinearization : TabularLinearization
	{
		#region Private Member Varaiables

		private Perception.Sheets.Sensors.Sections.Transducersettings.CurrentProbeVout_settings m_CurrentProbe_settings = null;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		#endregion Private Member Varaiables

		#region Construction

		/// <summary>
		/// Without an owner no settings control is attached, so the sensitivity is never pushed
		/// anywhere.
		/// </summary>
		public TabularCurrentProbeVoutLinearization()
		{
		}


		public TabularCurrentProbeVoutLinearization(TransducerCharacteristicsUserControl Owner):base(Owner)
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// remove the excitation control as it is not needed
			this.chkUseExcitation.Visible = false;

			// get all the controls that we need to work with later
			this.CurrentProbeSettings = Owner.ctrlCurrentProbeVout_settings;
		}

		internal Sensors.Sections.Transducersettings.CurrentProbeVout_settings CurrentProbeSettings
		{
            set
            {
                m_CurrentProbe_settings = value;
			}
		}

		#endregion Construction

		#region Event Handlers

		internal override void TabularValueChanged()
		{
			// call the base class to update the display grid
			base.TabularValueChanged();

			// now update the sensitivity
			this.UpdateSensitivity();
		}

		#endregion Event Handlers

		#region Protected Methods

		/// <summary>
		/// Slope of the two table points (x0, y0, x1, y1), stored as the probe's sensitivity; e.g.
		/// 0, 0, 10, 5 gives 0.5.
		/// </summary>
		private void UpdateSensitivity()
		{
			List<double> lstTbl = this.GetTabularArray(false);

			// NaN unless exactly four values are present; NaN is still passed on, and equal x
			// values give infinity or NaN.
			double dSensitivity = Double.NaN;

			// do the math to caluclate the sensitivity
			if (lstTbl != null && lstTbl.Count == 4)
			{
				dSensitivity = (lstTbl[3] - lstTbl[1]) / (lstTbl[2] - lstTbl[0]);
			}

			// set the value using the setter routine
			if (m_CurrentProbe_settings != null)
			{
				m_CurrentProbe_settings.SetSensitivity(dSensitivity, false);
			}
		}
		#endregion Protected Methods

		#region Internal Methods/Functions

		/// <summary>
		/// Applies only when the sensor string matches SensorID.VOLTAGE_PROBE_CURRENT; with no
		/// sensor or another type, false is returned without calling the base class.
		/// </summary>
		internal override bool Apply()
		{
			// make sure that the current sensor is valid for this test
			if (m_objSensor == null)
			{
				return false;
			}

			// make sure that the current sensor is valid for this test
			if (String.Compare(m_objSensor.ToString(), SensorID.VOLTAGE_PROBE_CURRENT) != 0)
			{
				return false;
			}

			return base.Apply();
		}

		/// <summary>
		/// Base first, so the recalculation reads the table for the new sensor.
		/// </summary>
		internal override void SetCurrentSensor(Sensor objSensor)
		{
			// call the base class
			base.SetCurrentSensor(objSensor);

			// now update the sensitivity based upon the new sensor config
			this.UpdateSensitivity();
		}

		#endregion Internal Methods/Functions

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
		#endregion
	}
}
