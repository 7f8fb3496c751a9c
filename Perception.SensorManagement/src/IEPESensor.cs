/*
 * Describes a piezo IEPE sensor. The constructor activates it and sets up constant-current signal
 * conditioning at 0.004 A with volts as both units. The database path restores those current
 * defaults when the row carries no excitation type.
 */
using System.Runtime.InteropServices;
using Perception.Win32;
using Perception.Common;
using Perception.ILO.Engine;
using Perception.SensorManagement.DatabaseSupport.HBMDB;
using PerceptionCommon;

namespace Perception.SensorManagement
{
	[ComVisible(true)]
	public class IEPESensor : Sensor
	{
		#region Ctors
		public IEPESensor()
            : base(PerceptionCommon.SensorType.IEPE_SENSOR, new PerceptionCommon.AmplifierType[] { PerceptionCommon.AmplifierType.IEPE })
		{
			SetStatus = PerceptionCommon.SensorStatusMask.ACTIVATED;
			// set defaults
			SetSetting(SensorSettingType.SIGNALCONDITIONER_MODE, CtrlChannelSignalConditionerMode.IEPE);
            SetSetting(SensorSettingType.CONSTANT_CURRENT, 0.004); //4mA
            SetSetting(SensorSettingType.PHYSICAL_UNIT, "V");
            SetSetting(SensorSettingType.ELECTRICAL_UNIT, "V");
			// The excitation value starts empty, and the database override below clears it again
			// in the same case.
			SetSetting(SensorSettingType.EXCITATION_VALUE, null);		
		}
		#endregion

		#region Implementation
        protected override string DefaultNamePrefix
        {
            get { return Properties.Resources.IDS_NAME_PREFIX_IEPE; }
        }
		#endregion

        /// <summary>
        /// Take sensor specific database settings
        /// </summary>
        /// <param name="dbRow">Database driver's row object</param>
		internal override void SetSensorSpecificSettings(SenPara dbRow)
		{
			base.SetSensorSpecificSettings(dbRow);
			// avoid an error at the default settings because of too high voltage at constant current
			if (!dbRow.ExcitationType.HasValue || dbRow.ExcitationType.Value == 0)
			{
				// A missing or zero ExcitationType counts as no excitation. The excitation value
				// that base copied from the row is dropped and the 4 mA current is set again.
				SetSetting(SensorSettingType.EXCITATION_VALUE, null);
				SetSetting(SensorSettingType.CONSTANT_CURRENT, 0.004);
			}
		}

        public override string ToString()
        {
            return SensorID.PIEZO_IEPE;
        }
	}
}
