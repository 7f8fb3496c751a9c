/*
 * Holds a fixed fluctuation mode, window interval and sample count. These are readable only
 * through IPWFluctuationSettings and are saved through ISerializable, with the mode stored as an
 * int. Two instances are equal when all three values match.
 */
using System;
using System.Runtime.Serialization;
using Perception.Core.Serialization;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.DataHandling
{
    /// <summary>
    /// How the fluctuation (mean and standard deviation over a window) is computed: the mode and
    /// the window as time interval or number of samples.
    /// </summary>
    [Serializable()]
    public class FluctuationSettings : IPWFluctuationSettings, ISerializable
    {
        private const string serMode = "FluctuationMode";
        private const string serInterval = "Interval";
        private const string serSamples = "Samples";

        private PWFluctuationMode _mode;
        /// <summary>
        /// Field initializers run before every constructor body. So 1 is the interval and sample
        /// count after the parameterless constructor, and the starting value when reading a stream.
        /// </summary>
        private double _interval = 1;
        private int _samples = 1;

        public FluctuationSettings(PWFluctuationMode mode, double interval, int samples)
        {
            _mode = mode;
            _interval = interval;
            _samples = samples;
        }

        public FluctuationSettings()
        {
            _mode = PWFluctuationMode.NoFluctuation;
        }

        PWFluctuationMode IPWFluctuationSettings.Mode { get { return _mode; } }

        double IPWFluctuationSettings.Interval { get { return _interval; } }

        int IPWFluctuationSettings.Samples { get { return _samples; } }

        protected FluctuationSettings(SerializationInfo info, StreamingContext context)
        {
            // The third argument is the field's value at this point: the enum's zero value for the
            // mode, and 1 for both interval and samples.
            _mode = (PWFluctuationMode)SerializationHelper.GetValue<int>(info, serMode, (int)_mode);
            _interval = SerializationHelper.GetValue<double>(info, serInterval, _interval);
            _samples = SerializationHelper.GetValue<int>(info, serSamples, _samples);
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(serMode, (int)_mode, typeof(int));
            info.AddValue(serInterval, _interval, typeof(double));
            info.AddValue(serSamples, _samples, typeof(int));
        }

        public override bool Equals(object obj)
        {
            FluctuationSettings other = obj as FluctuationSettings;
            if (other != null)
            {
                // The interval is compared exactly, so values that differ only by rounding count
                // as different.
                return _mode == other._mode && _interval == other._interval && _samples == other._samples;
            }
            // Any object that is not a FluctuationSettings, including null, is never equal to this
            // one.
            return this == obj;
        }

        public override int GetHashCode()
        {
            // Hashing only the mode keeps equal instances on equal hashes, because equal instances
            // share their mode.
            return _mode.GetHashCode();
        }
    }
}
