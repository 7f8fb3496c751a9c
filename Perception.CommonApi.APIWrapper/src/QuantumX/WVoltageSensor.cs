using Perception.CommonApi.APIWrapper.Interfaces;
using Perception.CommonApi.APIWrapper.Interfaces.Enums;

namespace Perception.CommonApi.APIWrapper.QuantumX
{
    internal class WVoltageSensor : ISensor
    {
        /// <summary>
        /// Each wrapper makes its own vendor sensor of type Voltage; no constructor argument
        /// supplies one.
        /// </summary>
        private Hbm.Api.SensorDB.Entities.Sensor m_sensor = new Hbm.Api.SensorDB.Entities.Sensor { SensorType = Hbm.Api.SensorDB.Enums.SensorType.Voltage };

        public ESensorType SensorType { get { return ESensorType.PERC_SENSOR_VOLTAGE; } }

        public Hbm.Api.SensorDB.Entities.Sensor apiSensor { get { return m_sensor; } }
    }
}
