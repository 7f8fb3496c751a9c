namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// How cycles are detected in a power setup.
    /// </summary>
    public interface IPWCycleSetup
    {
    }
}
