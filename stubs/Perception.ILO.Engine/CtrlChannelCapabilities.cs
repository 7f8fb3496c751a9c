// Stand-in for the engine's COM type library (Perception.ILO.Engine): the enumeration CtrlChannelCapabilities with the members the program uses.
namespace Perception.ILO.Engine
{
    public enum CtrlChannelCapabilities
    {
        CA_SENSOR_BRIDGE_COMPLETION = 1,
        CA_SENSOR_BRIDGE_CONFIG = 2,
        CA_SENSOR_ECAL = 3,
        CA_SENSOR_EXCITATION = 4,
        CA_SENSOR_EXCITATION_CURRENT = 5,
        CA_SENSOR_RSHUNT = 6,
        CC_INPUT_COUPLING = 7,
        CC_INPUT_RANGE_MAX = 8,
        CC_INPUT_RANGE_MIN = 9,
        CC_ISOLATION_VALUE = 10,
        CONTROLCHANNEL_CAP_BRIDGE_EXCITATION = 11,
        CONTROLCHANNEL_CAP_RPM_PULSES = 12,
        CONTROLCHANNEL_CAP_TIMERCOUNTER_FREQUENCY = 13,
        CONTROLCHANNEL_CAP_TIMERCOUNTER_MODE = 14,
        CtrlChannelCapabilityInputResistance_Ohms = 15,
        CtrlChannelCapabilityMaxInputCurrent_uA = 16,
        CtrlChannelCapabilitySignalCoupling = 17,
        CtrlChannelCapabilitySignalInput = 18,
        CtrlChannelCapabilityWHBridgeExciteVoltage_V = 19,
        CCC_InputRangeInvert = 20,
        CCC_InputRangeSpan = 21,
        CCC_ScFilterSettingFrequency = 22,
        CCC_ScFilterSettingTypes = 23,
        CCC_SensorSettingName = 24,
        CHCAP_AMPLIFIER_TYPE = 25,
        CHCAP_ANALOG_INPUT_POLARITY = 26,
    }
}
