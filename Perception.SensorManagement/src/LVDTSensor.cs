/*
 * Describes an LVDT on a differential amplifier, defaulting to floating voltage input with mm and
 * V/V units. The excitation frequency comes from the database row or from TEDS, and TEDS also
 * supplies the physical unit as a template code. Whenever the excitation value or constant current
 * changes, the capability check picks the signal-conditioner mode by whether either one is
 * positive.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Perception.Win32;
using Perception.Common;
using Perception.ILO.Engine;
using Perception.SensorManagement.DatabaseSupport.HBMDB;
using PerceptionCommon;

namespace Perception.SensorManagement
{
	[ComVisible(true)]
	public class LVDTSensor : Sensor
	{
		#region Ctors
		public LVDTSensor()
            : base(PerceptionCommon.SensorType.LVDT , new PerceptionCommon.AmplifierType[]{PerceptionCommon.AmplifierType.DIFF})
		{
			// set defaults
			SetSetting(SensorSettingType.SIGNALCONDITIONER_MODE, CtrlChannelSignalConditionerMode.VOLTAGE);
			SetSetting(SensorSettingType.INPUT_COUPLING, CtrlChannelInputCoupling.FLOATING);
			SetSetting(SensorSettingType.EXCITATION_FREQUENCY, 0);
            SetSetting(SensorSettingType.PHYSICAL_UNIT, "mm");
            SetSetting(SensorSettingType.ELECTRICAL_UNIT, "V/V");
		}
		#endregion

        protected override string DefaultNamePrefix
        {
            get { return Properties.Resources.IDS_NAME_PREFIX_LVDT; }
        }

        /// <summary>
        /// Take sensor specific database settings
        /// </summary>
        /// <param name="dbRow">Database driver's row object</param>
        internal override void SetSensorSpecificSettings(SenPara dbRow)
        {
            base.SetSensorSpecificSettings(dbRow);
            // Copies the row's excitation frequency unchanged on top of whatever base took from
            // the row.
            SetSetting(SensorSettingType.EXCITATION_FREQUENCY, dbRow.ExcitationFrequency);
        }

	    #region Implementation
		/// <summary>
		/// Take sensor specific TEDS settings
		/// </summary>
		/// <param name="tedsSensor">TEDS transducer node</param>
		internal override void SetSensorSpecificSettings( ITedsSensor tedsSensor )
		{
			if( tedsSensor == null )
				return;

			ITedsTemplate tedsTemplate = m_TedsSupport.GetTransducerTemplate( tedsSensor );
			// Base TEDS settings are applied only once a template exists.
			if (tedsTemplate == null)
				return;

			base.SetSensorSpecificSettings(tedsSensor);

			Dictionary<Teds_PropertyType, ITedsProperty> amplifierProperties = CTedsSupport.GetVTedsProperties(tedsTemplate.Properties);
			ITedsProperty amplifierProperty;

			//Excitation value
			amplifierProperties.TryGetValue(Teds_PropertyType.NominalFrequency, out amplifierProperty);
			if (!IsNull(amplifierProperty))
			{
				SetSetting(SensorSettingType.EXCITATION_VALUE, amplifierProperty.Value);
			}

			//excitation frequency
			amplifierProperties.TryGetValue(Teds_PropertyType.ExcitationFrequencyForNominal, out amplifierProperty);
			if (!IsNull(amplifierProperty))
			{
				SetSetting(SensorSettingType.EXCITATION_FREQUENCY, amplifierProperty.Value);
			}
			
			// Physical unit from TEDS
            if (tedsTemplate.Properties[1].Value != null)
            {
                string strUnit = "mm";
                switch (System.Convert.ToInt32(tedsTemplate.Properties[1].Value))
                {
                    case 0:
                        strUnit = "m";
                        break;
                    case 1:
                        strUnit = "mm";
                        break;
                    case 2:
                        strUnit = "in";
                        break;
                    case 3:
                        strUnit = "rad";
                        break;
                    case 4:
                        strUnit = "deg";
                        break;
                }
                SetSetting(SensorSettingType.PHYSICAL_UNIT, strUnit);
            }
		}

        public override string ToString()
        {
            return SensorID.LVDT;
        }

        internal override void CheckRequiredChannelCapabilities(PerceptionCommon.SensorSettingType SensorSettingType, object newVal)
        {
            // The base checks run first, and only then is the conditioner mode derived.
            base.CheckRequiredChannelCapabilities(SensorSettingType, newVal);
            if (SensorSettingType == PerceptionCommon.SensorSettingType.EXCITATION_VALUE || SensorSettingType == PerceptionCommon.SensorSettingType.CONSTANT_CURRENT)
            {
                object o = newVal;
                bool AC = false;

                // The setting being changed is tested with its new value, while the other one is
                // read from the stored settings. Both therefore reflect the state after this
                // change.
                if (SensorSettingType != PerceptionCommon.SensorSettingType.EXCITATION_VALUE)
                    GetSetting(PerceptionCommon.SensorSettingType.EXCITATION_VALUE, out o);
                // Only boxed doubles count, so an int, a null or a non-positive value never
                // switches to AC.
                if (o is double)
                {
                    double dVal = (double)o;
                    AC = AC || (dVal > 0);
                }

                o = newVal;
                if (SensorSettingType != PerceptionCommon.SensorSettingType.CONSTANT_CURRENT)
                    GetSetting(PerceptionCommon.SensorSettingType.CONSTANT_CURRENT, out o);
                if (o is double)
                {
                    double dVal = (double)o;
                    AC = AC || (dVal > 0);
                }

                // Example: setting EXCITATION_VALUE to 5.0 with no stored constant current gives
                // AC, and so DIFFERENTIAL_VOLTAGE_RTO. Setting it to 0.0 with a stored current of
                // 0.0 gives VOLTAGE.
                if (AC)
                    SetSetting(PerceptionCommon.SensorSettingType.SIGNALCONDITIONER_MODE, CtrlChannelSignalConditionerMode.DIFFERENTIAL_VOLTAGE_RTO);
                else
                    SetSetting(PerceptionCommon.SensorSettingType.SIGNALCONDITIONER_MODE, CtrlChannelSignalConditionerMode.VOLTAGE);
            }
        }
		#endregion


	}
}
