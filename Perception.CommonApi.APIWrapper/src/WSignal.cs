/*
 * Wraps one vendor signal for the host. Each member takes APILockingHelper.Lock around its access
 * to the signal or the facade, and the name, sample rate and unit getters also log the value they
 * read through Logger.LogAPICall. AddToMeasurement and RemoveFromMeasurement pass the signal with
 * its device to the facade. GetValues copies the signal's continuous values into a
 * WMeasurementValues that keeps only the updated part.
 */
using System.Collections.Generic;
using Hbm.Api.Common.Entities.Signals;
using Perception.CommonApi.APIWrapper.Helpers;
using Perception.CommonApi.APIWrapper.Interfaces;
using Perception.Win32.Helpers;

namespace Perception.CommonApi.APIWrapper
{
    /// <summary>
    /// Adapts one API signal: its rate and unit, its place in the measurement and its values.
    /// </summary>
    internal class WSignal : ISignal
    {
        protected ICommonApiFacade _facade;
        protected Hbm.Api.Common.Entities.Device _device;
        private Signal m_signal;

        /// <summary>
        /// The facade and device are kept so the signal can add itself to or remove itself from the
        /// measurement without the caller naming its device.
        /// </summary>
        public WSignal(ICommonApiFacade facade, Hbm.Api.Common.Entities.Device device, Signal signal)
        {
            _facade = facade;
            _device = device;
            m_signal = signal;
        }

        /// <summary>
        /// Hands the wrapped vendor signal to other wrappers; it is the same object the constructor
        /// received.
        /// </summary>
        internal Signal apiSignal { get { using (APILockingHelper.Lock) { return m_signal; } } }

        public string Name
        {
            get
            {
                using (APILockingHelper.Lock)
                {
                    string retVal = m_signal.Name;
                    Logger.LogAPICall("GET: Signal.Name = ", retVal);
                    return retVal;
                }
            }
        }

        public double Samplerate
        {
            get
            {
                using (APILockingHelper.Lock)
                {
                    double retVal = m_signal.SampleRate;
                    Logger.LogAPICall("GET: Signal.SampleRate = ", retVal);
                    return retVal;
                }
            }
        }

        public string YUnit
        {
            get
            {
                using (APILockingHelper.Lock)
                {
                    string retVal = m_signal.Unit;
                    Logger.LogAPICall("GET: Signal.Unit = ", retVal);
                    return retVal;
                }
            }
        }

        public void AddToMeasurement()
        {
            using (APILockingHelper.Lock)
            {
                _facade.AddSignals(_device, m_signal);
            }
        }

        public void RemoveFromMeasurement()
        {
            using (APILockingHelper.Lock)
            {
                _facade.RemoveSignals(_device, m_signal);
            }
        }

        /// <summary>
        /// The values that the last FillMeasurementValues handed to this signal.
        /// </summary>
        public IMeasurementValues GetValues()
        {
            using (APILockingHelper.Lock)
            {
                // Only the first UpdatedValueCount values and time stamps are copied. With a count
                // of 0 the result is empty, and its start and end times are NaN.
                MeasurementValues values = m_signal.ContinuousMeasurementValues;
                Logger.LogAPICall("GET: Signal.ContinuousMeasurementValues = ", values.UpdatedValueCount);
                return new WMeasurementValues(values);
            }
        }
    }
}
