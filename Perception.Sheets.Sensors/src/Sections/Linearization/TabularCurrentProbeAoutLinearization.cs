using System;
using Perception.SensorManagement;
using Perception.Controls;
using System.Collections.Generic;

namespace Perception.Sheets.Sensors.Sections.Linearization
{
	internal class TabularCurrentProbeAoutLinearization : TabularLinearization
	{
		#region Private Member Varaiables

		private Perception.Sheets.Sensors.Sections.Transducersettings.CurrentProbeAout_settings m_CurrentProbe_settings = null;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		#endregion Private Member Varaiables

		#region Construction

		public TabularCurrentProbeAoutLinearization()
		{
		}


		public TabularCurrentProbeAoutLinearization(TransducerCharacteristicsUserControl Owner):base(Owner)
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// remove the excitation control as it is not needed
			this.chkUseExcitation.Visible = false;

			// get all the controls that we need to work with later
			this.CurrentProbeSettings = Owner.ctrlCurrentProbeAout_settings;
		}

		internal Sensors.Sections.Transducersettings.CurrentProbeAout_settings CurrentProbeSettings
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
		/// Treats the table as two points (x0, y0, x1, y1) and pushes their slope to the probe
		/// settings as the divider; e.g. 0, 0, 10, 5 gives 0.5.
		/// </summary>
		private void UpdateSensitivity()
		{
			List<double> lstTbl = this.GetTabularArray(false);

			// Stays NaN unless the table holds exactly four values, and NaN is still passed to the
			// settings.
			double dSensitivity = Double.NaN;

			// do the math to caluclate the sensitivity
			if (lstTbl != null && lstTbl.Count == 4)
			{
				// Equal x values divide by zero in double arithmetic, giving infinity or NaN
				// rather than an exception.
				dSensitivity = (lstTbl[3] - lstTbl[1]) / (lstTbl[2] - lstTbl[0]);
			}

			// set the value using the setter routine
			if (m_CurrentProbe_settings != null)
			{
				m_CurrentProbe_settings.SetDivider(dSensitivity, false);
			}
		}

		#endregion Protected Methods

		#region Internal Methods/Functions

		/// <summary>
		/// Applies only when the sensor string matches SensorID.CURRENT_PROBE; with no sensor or
		/// another type, false is returned and the base class is never reached.
		/// </summary>
		internal override bool Apply()
		{
			// make sure that the current sensor is valid for this test
			if(m_objSensor == null)
			{
				return false;
			}

			// make sure that the current sensor is valid for this test
			if(String.Compare(m_objSensor.ToString(), SensorID.CURRENT_PROBE) != 0)
			{
				return false;
			}
		
			return base.Apply();
		}

		/// <summary>
		/// Base runs first so the recalculation reads the table of the new sensor.
		/// </summary>
		internal override void SetCurrentSensor(Sensor objSensor)
		{
			// call the base class
			base.SetCurrentSensor(objSensor);

			// now update the sensitivity based upon the new sensor config
			this.UpdateSensitivity();
		}

		/// <summary>
		/// Electrical units are always amps for this probe, whatever the caller passes.
		/// </summary>
		protected override void SetUnits(string strTechnicalUnits, string strElectricalUnits)
		{
			// force the electrical units
			strElectricalUnits = "A";

			// call the base class
			base.SetUnits(strTechnicalUnits, strElectricalUnits);
		}
		
		#endregion Internal Methods/Functions		

		#region Public Properties

		protected override double ElectricalFactor
		{
			get
			{
				return 1000.0;
			}
		}
		#endregion Public Properties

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
