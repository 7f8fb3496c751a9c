namespace Perception.PowerWizard.Interfaces
{
    public enum PWCapsInt
    {
        /// <summary>
        /// Capability keys for channel counts per type.
        /// </summary>
        VoltageChannelCount,

        CurrentChannelCount,

        DigitalSpeedChannelCount,

        DigitalTorqueChannelCount,

        AnalogSpeedChannelCount,

        AnalogTorqueChannelCount,
        VOLTAGE = VoltageChannelCount,
        VoltageMaximumChannels = VoltageChannelCount,
        CURRENT = CurrentChannelCount,
        CurrentMaximumChannels = CurrentChannelCount,
        DigitalSpeedMaximumChannels = DigitalSpeedChannelCount,
        NrDigitalSpeedChannels = DigitalSpeedChannelCount,
        DigitalTorqueMaximumChannels = DigitalTorqueChannelCount,
        NrDigitalTorqueChannels = DigitalTorqueChannelCount,
        AnalogSpeedMaximumChannels = AnalogSpeedChannelCount,
        AnalogTorqueMaximumChannels = AnalogTorqueChannelCount,
        CHANNEL_CH3 = DigitalTorqueChannelCount, // third count (0-based), compared with the CH4 (digital torque) channels
        S_TORQUE = DigitalSpeedChannelCount, // compared with the CH3 (digital speed) channels
        S_SPEED = AnalogSpeedChannelCount, // compared with the CH5 (analog speed) channels
        S_FREQ = AnalogTorqueChannelCount, // compared with the CH6 (analog torque) channels
        NumberOfPhases = 6,
        TorqueSignalType = 7,
        SpeedSignalType = 8,
        SupportedChannelType_MA = 9,
        SupportedChannelType_NA = 10,
        FREQUENCY = 11,
        FREQUENCY_DRIVE = 12,
        TorqueReadoutTransducersCount = 13,
        PWVoltageChannelCount = VoltageChannelCount,
        HasDriveTrainType = 14,
        SpeedCapablility = 15,
        PowerCapability = 16,
        HeadInstalled = 17,
    }
}
