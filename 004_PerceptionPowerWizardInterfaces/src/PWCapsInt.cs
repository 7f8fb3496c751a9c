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
    }
}
