using Hbm.Api.SensorDB.Entities.Sensors;
using Perception.CommonApi.APIWrapper.Interfaces;
using Perception.CommonApi.APIWrapper.Interfaces.Enums;

namespace Perception.CommonApi.APIWrapper.QuantumX
{
    internal class WCanSensor : ICanSensor
    {
        private CanBusSensor m_sensor;

        public WCanSensor(CanBusSensor sensor)
        {
            m_sensor = sensor;
        }

        /// <summary>
        /// Fixed to CANBUS, whatever sensor was given; apiSensor returns that constructor sensor
        /// unchanged.
        /// </summary>
        public ESensorType SensorType { get { return ESensorType.PERC_SENSOR_CANBUS; } }

        public Hbm.Api.SensorDB.Entities.Sensor apiSensor { get { return m_sensor; } }
    }
}
