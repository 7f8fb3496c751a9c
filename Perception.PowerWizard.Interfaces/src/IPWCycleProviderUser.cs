namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// Uses the cycle provider of a measurement point.
    /// </summary>
    public interface IPWCycleProviderUser
    {
    }
}
