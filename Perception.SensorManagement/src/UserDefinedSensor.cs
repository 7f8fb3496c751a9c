/*
 * Defines a user-defined sensor with an empty list of amplifier types, adding only its own default
 * name prefix to the base sensor.
 */
using System.Runtime.InteropServices;
using Perception.SensorManagement.Properties;

namespace Perception.SensorManagement
{
    [ComVisible(true)]
    public class UserDefinedSensor : Sensor
    {
        public UserDefinedSensor()
            : base(PerceptionCommon.SensorType.USER_DEFINED, new PerceptionCommon.AmplifierType[0])
        {
        }

        protected override string DefaultNamePrefix
        {
            get { return Resources.IDS_NAME_PREFIX_USER; }
        }
    }
}
