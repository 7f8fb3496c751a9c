namespace Perception.PowerWizard.Interfaces
{
    public enum PWChannelType
    {
        /// <summary>
        /// None means no channel type is selected.
        /// </summary>
        None,

        Voltage,

        Current,

        DigitalSpeed,

        DigitalTorque,

        AnalogSpeed,

        AnalogTorque
    }
}
