// Stand-in for the engine's COM type library PerceptionCommon: the interface ISensorSettingsTarget with the members the program uses.
using System;

namespace PerceptionCommon
{
    public interface ISensorSettingsTarget
    {
        int ID { get; }
        void BeginSettings();
        void EndSettings();
        void SetAllSettings(Array settings, Array values);
        void SetLinearizationData(SensorLinearizationType linearizationType, Array linearizationData);
        void SupportsSensorCapabilities(ISensor sensor, Array capabilities, out Array unsupportedCapabilities, out bool supported, bool exitOnInvalidAmplifier, bool checkAllAmplifierModes);
        void GetSupportedCapabilityValues(int capability, out Array values, out SensorEntryType entryType);
    }
}
