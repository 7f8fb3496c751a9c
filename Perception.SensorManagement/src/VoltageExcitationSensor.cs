/*
 * Models a voltage-excited sensor on a strain amplifier. It is built as calibrated, with
 * voltage-source conditioning and DC coupling. When settings come from a database row, its
 * electrical unit is fixed to volts.
 */
using System.Runtime.InteropServices;
using Engine = Perception.ILO.Engine;
using Perception.ILO.Engine;
using Perception.SensorManagement.DatabaseSupport.HBMDB;
using Perception.SensorManagement.Properties;

namespace Perception.SensorManagement
{
    [ComVisible(true)]
    public class VoltageExcitationSensor : Sensor
    {
        public VoltageExcitationSensor()
            : base(PerceptionCommon.SensorType.VoltageSensor, new PerceptionCommon.AmplifierType[] { PerceptionCommon.AmplifierType.Strain })
        {
            SetStatus = PerceptionCommon.SensorStatusMask.Calibrated;
            SetSetting(PerceptionCommon.SensorSettingType.InputSignalConditioner, CtrlChannelSignalConditionerMode.VoltageSource);
            SetSetting(PerceptionCommon.SensorSettingType.InputCoupling, CtrlChannelInputCoupling.DC);
        }

        protected override string DefaultNamePrefix
        {
            get { return Resources.IDS_NAME_PREFIX_VOLTAGE_EX; }
        }

        /// <summary>
        /// The base database settings are applied first.
        /// </summary>
        internal override void SetSensorSpecificSettings(SenPara dbRow)
        {
            base.SetSensorSpecificSettings(dbRow);

            // Because this runs after the base call, "V" replaces whatever electrical unit the row
            // produced.
            SetSetting(PerceptionCommon.SensorSettingType.ElectricalUnit, "V");
        }
    }
}
