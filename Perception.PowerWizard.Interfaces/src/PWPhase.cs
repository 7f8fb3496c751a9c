namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// The phases of a three-phase setup, numbered from 0 so they index per-phase lists.
    /// </summary>
    public enum PWPhase
    {
        Phase_1 = 0,
        Phase_2 = 1,
        Phase_3 = 2
    }
}
