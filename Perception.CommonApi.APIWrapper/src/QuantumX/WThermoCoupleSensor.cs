using Hbm.Api.SensorDB.Entities.Sensors;
using Perception.CommonApi.APIWrapper.Interfaces;
using Perception.CommonApi.APIWrapper.Interfaces.Enums;

namespace Perception.CommonApi.APIWrapper.QuantumX
{
    internal class WThermoCoupleSensor : ISensor
    {
        private ThermoCoupleSensor m_sensor;

        public WThermoCoupleSensor(ThermoCoupleSensor sensor)
        {
            m_sensor = sensor;
        }

        /// <summary>
        /// Fixed to THERMOCOUPLE; apiSensor returns the sensor given to the constructor, unchanged.
        /// </summary>
        public ESensorType SensorType { get { return ESensorType.PERC_SENSOR_THERMOCOUPLE; } }

        public Hbm.Api.SensorDB.Entities.Sensor apiSensor { get { return m_sensor; } }
    }
}
