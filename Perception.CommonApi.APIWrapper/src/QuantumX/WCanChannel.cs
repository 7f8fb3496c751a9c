/*
 * Wraps a CAN input channel and holds a wrapper for its CAN bus sensor. The wrapper is built at
 * construction from the vendor CanInChannel and can be replaced through the CanSensor setter or
 * setCanSensor, both under APILockingHelper.Lock. Enabled reports IsActivated instead of the
 * vendor channel's own state.
 */
using Perception.CommonApi.APIWrapper;
using Perception.CommonApi.APIWrapper.Interfaces;
using Hbm.Api.Common.Entities.Channels;
using Perception.Win32.Helpers;
using Hbm.Api.Common.Entities;
using Hbm.Api.Common;
namespace Perception.CommonApi.APIWrapper.QuantumX
{
    class WCanChannel : WChannel, ICanChannel
    {
        Perception.CommonApi.APIWrapper.Interfaces.ICanSensor m_Sensor;

        public WCanChannel(ICommonApiFacade facade, Hbm.Api.Common.Entities.Device device, Channel channel) : base(facade, device, channel)
        {
            // The 'as' cast expects a CanInChannel; for any other channel type the .Sensor access
            // throws NullReferenceException.
            setCanSensor((channel as CanInChannel).Sensor);
        }
        public Perception.CommonApi.APIWrapper.Interfaces.ICanSensor CanSensor
        {
            get
            {
                using (APILockingHelper.Lock)
                {
                    return m_Sensor;
                }
            }
            // Replaces only the wrapper reference, whereas setCanSensor builds a new WCanSensor
            // around a vendor sensor.
            set
            {
                using (APILockingHelper.Lock)
                {
                    m_Sensor = value;
                }
            }
        }

        public void setCanSensor(Hbm.Api.SensorDB.Entities.Sensors.CanBusSensor sensor)
        {
            using (APILockingHelper.Lock)
            {
                m_Sensor = new WCanSensor(sensor);
            }
        }

        /// <summary>
        /// In the SDK can channel is always enabled. still return IsActivated, otherwise Config does not work
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return IsActivated;
            }
        }
    }
}
