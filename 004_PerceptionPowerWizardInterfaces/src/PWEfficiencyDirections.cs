namespace Perception.PowerWizard.Interfaces
{
    public enum PWEfficiencyDirections
    {
        InputToOutput,
        OutputToInput,
        BothDirections,
        /// <summary>
        /// Direction decided by the efficiency mode formula.
        /// </summary>
        EfficiencyMode
    }
}
