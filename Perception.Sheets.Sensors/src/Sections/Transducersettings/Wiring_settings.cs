using System;

namespace Perception.Sheets.Sensors.Sections.Transducersettings
{
	using System.Windows.Forms;
	using Perception.SensorManagement;
	using PerceptionInterfaces;
	using SensorSettingType = PerceptionCommon.SensorSettingType;

	/// <summary>
	/// Wiring Settings User Control.
	/// </summary>
	internal partial class Wiring_settings : UserControl
	{
		#region Constructor.

		/// <summary>
		/// Initializes a new instance of the <see cref="Wiring_settings"/> class.
		/// </summary>
		public Wiring_settings()
		{
			this.InitializeComponent();
		}

		#endregion

		#region Class Methods.

		/// <summary>
		/// Sets the owner.
		/// </summary>
		/// <param name="Owner">The owner.</param>
		internal void SetOwner(TransducerCharacteristicsUserControl Owner)
		{
			this.m_Owner = Owner;
		} // End of 'SetOwner'

		/// <summary>
		/// Sets the settings.
		/// </summary>
		/// <param name="nWiring">The Wiring setting.</param>
		private void SetSettings(int nWiring)
		{
			// Setting Text rather than selecting an item lets a value outside the list still
			// appear. This raises TextChanged.
			this.cmbWiring.Text = nWiring.ToString();
		} // End of 'SetSettings'

		/// <summary>
		/// Gets the wiring value.
		/// </summary>
		/// <returns></returns>
		internal int WiringValue
		{
			get
			{
				int value;
				
				// Text that is not an integer falls back to 3, the same default that SetSettings
				// uses.
				if (!Int32.TryParse(cmbWiring.Text, out value))
				{
					value = 3; //Use default value
				}

				return value;
			}
		}

		/// <summary>
		/// Sets the settings.
		/// </summary>
		/// <param name="objSensor">The obj sensor.</param>
		internal void SetSettings(Sensor objSensor)
		{
			// 3 is used when there is no sensor or when BridgeWiring is missing or is not an int.
			int nWiring = 3;

			bool visible = false;
			
			if (objSensor != null)
			{
				object oSetting;
				objSensor.GetSetting(SensorSettingType.BridgeWiring, out oSetting);
				if (oSetting is int)
				{
					nWiring = (int)oSetting;
				}

				// Same Strain or Bridge rule as ApplySettings.
				visible = (objSensor.SensorType == global::PerceptionCommon.SensorType.Strain) || (objSensor.SensorType == global::PerceptionCommon.SensorType.Bridge);
			} // End of 'if'

			this.SetSettings(nWiring);
			
			this.Visible = visible;
			this.BringToFront();
		} // End of 'SetSettings'

		/// <summary>
		/// Applies the settings.
		/// </summary>
		/// <param name="objSensor">The obj sensor.</param>
		internal void ApplySettings(Sensor objSensor)
		{
			if (objSensor == null)
			{
				return;
			}

			int nWiring = this.WiringValue;

			if (objSensor.SensorType == global::PerceptionCommon.SensorType.Strain ||
				objSensor.SensorType == global::PerceptionCommon.SensorType.Bridge)
			{
				objSensor.SetSetting(SensorSettingType.BridgeWiring, nWiring);
			}
			else
			{
				// Sensors that are not Strain or Bridge have BridgeWiring cleared.
				objSensor.SetSetting(SensorSettingType.BridgeWiring, null);
			}
		} // End of 'ApplySettings'

        private void cmbWiring_TextChanged(object sender, EventArgs e)
        {

            if (this.m_Owner != null)
            {
                this.m_Owner.TriggerInformationChangedEvent();
            }
            }

        #endregion

        #region Members.

        /// <summary>
        /// The owner.
        /// </summary>
        protected TransducerCharacteristicsUserControl m_Owner;

        #endregion
    }
}
