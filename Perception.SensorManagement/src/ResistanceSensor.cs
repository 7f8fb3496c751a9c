/*
 * Describes a resistance measurement on a quarter-bridge amplifier. It defaults to a range of 0 to
 * 3000 with Ohm units, a resistance value of 350 and connection type 3. Changes to the resistance
 * value or connection type are forwarded as extra channel requirements.
 */
using System.Runtime.InteropServices;
using Perception.Common;
using Perception.ILO.Engine;
using Perception.SensorManagement.DatabaseSupport.HBMDB;
using PerceptionCommon;

namespace Perception.SensorManagement
{
	[ComVisible(true)]
    public class ResistanceSensor : Sensor
	{
        #region Ctors
        public ResistanceSensor()
            : base(PerceptionCommon.SensorType.RESISTANCE, new PerceptionCommon.AmplifierType[]{ PerceptionCommon.AmplifierType.QUARTER_BRIDGE})
        {
			SetStatus = PerceptionCommon.SensorStatusMask.ACTIVATED;
			SetSetting(SensorSettingType.SIGNALCONDITIONER_MODE, CtrlChannelSignalConditionerMode.SET_SWITCH);
			SetSetting(SensorSettingType.INPUT_RANGE_COUPLING, CtrlChannelSignalCoupling.COUPLE_RANGE);
			SetSetting(SensorSettingType.INPUT_COUPLING, CtrlChannelInputCoupling.FLOATING);
            SetSetting(SensorSettingType.RANGE_Min, 0.0);
			SetSetting(SensorSettingType.RANGE_Max, 3000.0);
			SetSetting(SensorSettingType.EXCITATION_VALUE, 1);
			SetSetting(SensorSettingType.RESISTANCE_VALUE, 350);
            SetSetting(SensorSettingType.ELECTRICAL_UNIT, "Ohm");
			// The connection type 3 and excitation value 1 are stored as ints, while the range
			// limits are stored as doubles.
			SetSetting(SensorSettingType.RESISTANCE_CONNECTION_TYPE, 3);
            SetSetting(SensorSettingType.PHYSICAL_UNIT, "Ohm");
        }
        #endregion

        protected override string DefaultNamePrefix
        {
            get { return Properties.Resources.IDS_NAME_PREFIX_RESISTANCE; }
        }

        /// <summary>
        /// Take sensor specific database settings
        /// </summary>
        /// <param name="dbRow">Database driver's row object</param>
        internal override void SetSensorSpecificSettings(SenPara dbRow)
        {
            base.SetSensorSpecificSettings(dbRow);
            // A row without a resistance keeps the current resistance value.
            if( dbRow.Resistance.HasValue )
                SetSetting(SensorSettingType.RESISTANCE_VALUE, dbRow.Resistance.Value);
        }

        internal override void CheckRequiredChannelCapabilities(PerceptionCommon.SensorSettingType SensorSettingType, object newVal)
        {
            // set additional capabilities
            switch (SensorSettingType)
            {
                // The resistance value and the connection type each add their own numbered
                // requirement, carrying the new value, before the base check. Other settings add
                // none.
                case PerceptionCommon.SensorSettingType.RESISTANCE_VALUE:
                    SetRequiredChannelCapabilities(1008, newVal);
                    break;
                case PerceptionCommon.SensorSettingType.RESISTANCE_CONNECTION_TYPE:
                    SetRequiredChannelCapabilities(2705, newVal);
                    break;
            }
            base.CheckRequiredChannelCapabilities(SensorSettingType, newVal);
        }
	}
}
