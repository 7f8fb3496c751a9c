/*
 * Holds the averaging mode, interval and sample count, and exposes them read-only through
 * IPWAveragerSettings. It saves and restores them through ISerializable under fixed keys. Both the
 * full constructor and the deserialization constructor finish by raising the sample count to at
 * least 2 in AverageSamples mode. Equality compares all three values, while the hash uses only the
 * mode.
 */
using System;
using System.Linq;
using Perception.Core.Serialization;
using Perception.Core.Property;

using Perception.PowerWizard.Interfaces;
using System.Runtime.Serialization;

namespace Perception.PowerWizard.Data.DataHandling
{
    /// <summary>
    /// This class holds settings for the averaging of data.
    /// </summary>
    [Serializable()]
    public class AveragerSettings : IPWAveragerSettings, ISerializable
    {
        #region member variables

        private PWAveragingMode _mode;

        /// <summary>
        /// Keys written into the serialized data; if they change, previously stored data loads with
        /// default values.
        /// </summary>
        private const string serMode = "AveragingMode";
        private const string serInterval = "Interval";
        private const string serSamples = "Samples";

        /// <summary>
        /// These defaults of 1 apply to the parameterless constructor and to any value missing
        /// during deserialization.
        /// </summary>
        private double _averagingInterval = 1;
        private int _averagingSamples = 1;
        
        #endregion member variables

        #region lifetime functions

        public AveragerSettings(PWAveragingMode mode, double interval, int samples)
        {
            _mode = mode;
            _averagingInterval = interval;
            _averagingSamples = samples;

            ValidateSamples();
        }

        private void ValidateSamples()
        {
            // Need at least 2 samples for calculation
            if (_mode == PWAveragingMode.AverageSamples)
            {
                // For example, AverageSamples with samples 0 or 1 becomes 2, while 5 stays 5;
                // other modes keep whatever count was passed.
                _averagingSamples = Math.Max(2, _averagingSamples);
            }
        }

        public AveragerSettings()
        {
            _mode = PWAveragingMode.NoAverage;
        }

        #endregion lifetime functions

        #region IPWAveragerSettings Members
        
        double IPWAveragerSettings.Interval
        {
            get { return _averagingInterval; }
        }

        PWAveragingMode IPWAveragerSettings.Mode
        {
            get { return _mode; }
        }

        int IPWAveragerSettings.Samples
        {
            get { return _averagingSamples; }
        }

        #endregion

        #region ISerializable

        protected AveragerSettings(SerializationInfo info, StreamingContext context)
        {
            // Field initializers have already run, so a missing entry keeps interval 1, samples 1,
            // or the enum's zero value for the mode.
            _mode = (PWAveragingMode)SerializationHelper.GetValue<int>(info, serMode, (int)_mode);
            _averagingInterval = SerializationHelper.GetValue<Double>(info, serInterval, _averagingInterval);
            _averagingSamples = SerializationHelper.GetValue<int>(info, serSamples, _averagingSamples);

            ValidateSamples();
        }        
         
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The mode is stored as its int value, which matches the int read back in the
            // deserialization constructor.
            info.AddValue(serMode, (int)_mode, typeof(int));
            info.AddValue(serInterval, _averagingInterval, typeof(double));
            info.AddValue(serSamples, _averagingSamples, typeof(int));            
        }

        #endregion ISerializable

        #region method overrides

        public override bool Equals(object obj)
        {
            AveragerSettings averager = obj as AveragerSettings;

            if (averager != null)
            {
                return (_mode == averager._mode &&
                        _averagingInterval == averager._averagingInterval &&
                        _averagingSamples == averager._averagingSamples);
            }

            // Reached for null or any other type; reference equality then gives false, since this
            // is never null.
            return (this == obj);           
        }

        public override int GetHashCode()
        {
            // Mode alone keeps the hash consistent with Equals, but settings that differ only in
            // interval or samples share a hash.
            return _mode.GetHashCode();
        }

        #endregion method overrides
    }
}
