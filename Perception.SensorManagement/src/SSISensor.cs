using PerceptionCommon;
using Perception.ILO;
using Perception.Common;
using Perception.ILO.Engine;
using Perception.SensorManagement.DatabaseSupport.HBMDB;
using System.Runtime.InteropServices;

namespace Perception.SensorManagement
{
    /// <summary>
    /// Class to abstract a SELDAVIK SSI sensor
    /// </summary>
    /// <seealso cref="Perception.SensorManagement.Sensor"/>
    [ComVisible(true)]
    public class SSISensor : Sensor
    {
        /// <summary>
        /// Constructor for the SSI Sensor
        /// </summary>
        public SSISensor()
            :
            base(SensorType.SENTYPE_SSI,
                  new AmplifierType[] { AmplifierType.ATYPE_AN_8IN1OUT })
        {

        }


        /// <summary>
        /// The default name, if it's a new sensor
        /// </summary>
        protected override string DefaultNamePrefix
        {
            get
            {
                return Properties.Resources.IDS_NAME_PREFIX_SSI;
            }
        }


        /// <summary>
        /// Overrides the sensor specific settings set
        /// Sets the sensitivity unit to millivolt for the ssi sensor
        /// </summary>
        /// <param name="dbRow">the hbmdb sensor</param>
        internal override void SetSensorSpecificSettings(SenPara dbRow)
        {
            // Base settings come first so the millivolt sensitivity unit below is not overwritten
            // by them.
            base.SetSensorSpecificSettings(dbRow);
            // Replaces whatever sensitivity unit the database row supplied with millivolts for
            // every SSI sensor.
            SetSetting(SensorSettingType.SENSORSETTING_SENSITIVITY_UNITS, "mV");
        }
    }
}
