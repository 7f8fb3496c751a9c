/*
 * Wraps a QuantumX analog input channel and keeps a wrapper sensor and a wrapper for the channel's
 * first signal. Construction builds a thermocouple sensor from the vendor channel's current sensor
 * and wraps signal 0. setThermoCoupleSensor and setVoltageSensor later swap the wrapper sensor and
 * write its vendor object back to the channel. If the channel then reports no sensor, they restore
 * the previous vendor sensor. Member bodies run under APILockingHelper.Lock.
 */
using Perception.CommonApi.APIWrapper;
using Perception.CommonApi.APIWrapper.Interfaces;
using Hbm.Api.Common.Entities.Channels;
using Hbm.Api.Common.Entities.Devices;
using Hbm.Api.QuantumX.Channels;
using Perception.Win32.Helpers;
using Hbm.Api.Common.Enums;
using Hbm.Api.SensorDB.Entities.Sensors;
using Perception.CommonApi.APIWrapper.Helpers;
using Perception.CommonApi.APIWrapper.Generic;
using Hbm.Api.Common;
using Hbm.Api.Common.Entities;

namespace Perception.CommonApi.APIWrapper.QuantumX
{
    class WAnalogInChannel : WChannel, IAnalogInChannel
    {
        private Perception.CommonApi.APIWrapper.Interfaces.ISensor m_Sensor;
        private IAnalogInSignal m_Signal;

        /// <summary>
        /// Both steps read _channel and apiChannel set by the base constructor. The channel must
        /// have at least one signal for index 0. m_Signal is set only here and is not replaced when
        /// the sensor changes later.
        /// </summary>
        public WAnalogInChannel(ICommonApiFacade facade, Hbm.Api.Common.Entities.Device device, Channel channel) : base(facade, device, channel)
        {
            setThermoCoupleSensor();
            m_Signal = GetAnalogInSignal(0);
        }

        public Perception.CommonApi.APIWrapper.Interfaces.ISensor AnalogInSensor
        {
            get
            {
                using (APILockingHelper.Lock)
                {
                    return m_Sensor;
                }
            }
        }

        public  IAnalogInSignal AnalogInSignal
        {
            get
            {
                using (APILockingHelper.Lock)
                {
                    return m_Signal;
                }
            }
        }

        public void setThermoCoupleSensor()
        {
            using (APILockingHelper.Lock)
            {
                // Both casts use 'as', so if the vendor sensor is not a ThermoCoupleSensor, the
                // WThermoCoupleSensor constructor receives null.
                m_Sensor = new WThermoCoupleSensor((_channel as QuantumXAnalogInChannel).Sensor as ThermoCoupleSensor);

                AnalogInChannel analogChannel = _channel as AnalogInChannel;
                if(analogChannel != null)
                {
                    // The current vendor sensor is kept so it can be put back if the new
                    // assignment does not take.
                    Hbm.Api.SensorDB.Entities.Sensor orgSensor = (_channel as AnalogInChannel).Sensor;
                    analogChannel.Sensor = m_Sensor.apiSensor;
                    Logger.LogAPICall("SET: AnalogInChannel.Sensor = ", new object[] { m_Sensor.apiSensor });

                    //SetSensor seems not to work correctly. Sometimes no change was done on underlying device. workaround try to manually set it and if failed set orgsensor again. 23.03.2022
                    if (analogChannel.Sensor == null)
                    {
                        // Reached when reading Sensor back right after the assignment gives null.
                        // The original sensor is reassigned, and that call is traced as well.
                        analogChannel.Sensor = orgSensor;
                        Logger.LogAPICall("SET: AnalogInChannel.Sensor = ", new object[] { orgSensor });
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the thermocouple path, the new wrapper is built without reading the vendor
        /// channel's current sensor.
        /// </summary>
        public void setVoltageSensor()
        {
            using (APILockingHelper.Lock)
            {
                // Changes the wrapper's sensor and, as in the thermocouple path, assigns it to the
                // vendor channel.
                m_Sensor = new WVoltageSensor();

                AnalogInChannel analogChannel = _channel as AnalogInChannel;
                if (analogChannel != null)
                {
                    Hbm.Api.SensorDB.Entities.Sensor orgSensor = analogChannel.Sensor;
                    analogChannel.Sensor = m_Sensor.apiSensor;
                    Logger.LogAPICall("SET: AnalogInChannel.Sensor = ", new object[] { m_Sensor.apiSensor });

                    if (analogChannel.Sensor == null)
                    {
                        analogChannel.Sensor = orgSensor;
                        Logger.LogAPICall("SET: AnalogInChannel.Sensor = ", new object[] { orgSensor });
                    }
                }
            }
        }

        /// <summary>
        /// Creates a new WAnalogInSignal on every call, wrapping the vendor signal at signalIndex.
        /// The index must lie within apiChannel.Signals.
        /// </summary>
        internal WAnalogInSignal GetAnalogInSignal(int signalIndex)
        {
            using(APILockingHelper.Lock)
            {
                return new WAnalogInSignal(_facade, _device, apiChannel.Signals[signalIndex]);
            }
        }
    }
}
