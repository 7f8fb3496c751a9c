using System.Runtime.InteropServices;
using Perception.Common;
using Perception.ILO.Engine;
using Perception.SensorManagement.DatabaseSupport.HBMDB;
using PerceptionCommon;

namespace Perception.SensorManagement
{
    [ComVisible(true)]
    public class PotentiometerSensor : Sensor
    {
        #region Ctors
        /// <summary>
        /// Uses the amplifier type of a bridge sensor, which excites the ratiometric (mV/V) potentiometer, and
        /// sets no defaults of its own.
        /// </summary>
        public PotentiometerSensor()
            : base(PerceptionCommon.SensorType.POTENTIOMETER_SENSOR, new PerceptionCommon.AmplifierType[]{PerceptionCommon.AmplifierType.Standard})
        {
        }
        #endregion

        protected override string DefaultNamePrefix 
        {
            get { return Properties.Resources.IDS_NAME_PREFIX_POTENTIOMETER; }
        }

        /// <summary>
        /// Take sensor specific database settings
        /// </summary>
        /// <param name="dbRow">Database driver's row object</param>
        internal override void SetSensorSpecificSettings(SenPara dbRow)
        {
            base.SetSensorSpecificSettings(dbRow);
            // After the database values are applied, the electrical unit is always forced to mV/V.
            SetSetting(SensorSettingType.ELECTRICAL_UNIT, "mV/V");
        }
    }
}
