namespace Perception.PowerWizard.Interfaces
{
    public enum PWMinimumPulseWidth
    {
        /// <summary>
        /// Suffixes give the width in microseconds, with 01, 02 and 05 meaning 0.1, 0.2 and 0.5.
        /// </summary>
        MinimumPulseWidth_01us,
        MinimumPulseWidth_02us,
        MinimumPulseWidth_05us,
        MinimumPulseWidth_1us,
        MinimumPulseWidth_2us,
        MinimumPulseWidth_5us,
        MinimumPulseWidth_10us
    }
}
