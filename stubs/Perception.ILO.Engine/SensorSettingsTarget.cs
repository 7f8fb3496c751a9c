// Stands in for what the engine's channels share as targets of a sensor's settings (ISensorSettingsTarget): the
// settings a sensor applies are kept by setting, and every sensor fits.
using System;
using System.Collections.Generic;
using PerceptionCommon;

namespace Perception.ILO.Engine
{
    public abstract class SensorSettingsTarget : ISensorSettingsTarget
    {
        private readonly Dictionary<SensorSettingType, object> _sensorSettings = new Dictionary<SensorSettingType, object>();

        protected SensorSettingsTarget(int id)
        {
            ID = id;
        }

        public int ID { get; private set; }

        public void BeginSettings()
        {
        }

        public void EndSettings()
        {
        }

        public void SetAllSettings(Array settings, Array values)
        {
            if (settings == null || values == null)
                return;
            for (int i = 0; i < settings.Length && i < values.Length; i++)
                _sensorSettings[(SensorSettingType)Convert.ToInt32(settings.GetValue(i))] = values.GetValue(i);
        }

        public void SetLinearizationData(SensorLinearizationType linearizationType, Array linearizationData)
        {
        }

        /// <summary>Every sensor fits the channel.</summary>
        public void SupportsSensorCapabilities(ISensor sensor, Array capabilities, out Array unsupportedCapabilities, out bool supported, bool exitOnInvalidAmplifier, bool checkAllAmplifierModes)
        {
            unsupportedCapabilities = new int[0];
            supported = true;
        }

        public void GetSupportedCapabilityValues(int capability, out Array values, out SensorEntryType entryType)
        {
            values = new object[0];
            entryType = default(SensorEntryType);
        }
    }
}
