namespace Perception.PowerWizard.Interfaces
{
    public enum PWFilterTypes
    {
        /// <summary>
        /// Unknown means the filter state could not be determined.
        /// </summary>
        Unknown,
        Off,
        Bessel,
        Butterworth
    }
}
