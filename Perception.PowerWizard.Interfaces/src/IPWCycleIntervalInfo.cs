namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// Describes the fixed-interval cycle provider.
    /// </summary>
    public interface IPWCycleIntervalInfo : IPWCycleProviderInfo
    {
    }
}
