/*
 * Describes a PWM sensor on a differential amplifier, adding only its sensor type and name prefix
 * to the base sensor.
 */
using System.Runtime.InteropServices;
using Perception.Common;
using PerceptionCommon;

namespace Perception.SensorManagement
{
    [ComVisible(true)]
    public class PWMSensor : Sensor
    {
        #region Ctors
        public PWMSensor()
            : base(PerceptionCommon.SensorType.PWM, new PerceptionCommon.AmplifierType[] { PerceptionCommon.AmplifierType.DIFF })
        {
        }
        #endregion

        protected override string DefaultNamePrefix 
        { 
            get{ return Properties.Resources.IDS_NAME_PREFIX_PWM;} 
        }
    }
}
