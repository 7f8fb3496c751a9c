namespace Perception.PowerWizard.Interfaces
{
    public enum PWCapsDouble
    {
        /// <summary>
        /// Capability keys for span and sample rate values.
        /// </summary>
        VoltageSpan,

        CurrentSpan,

        SpeedSpan,

        TorqueSpan,

        SamplRate
    }
}
