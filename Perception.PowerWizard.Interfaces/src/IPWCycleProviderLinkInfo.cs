namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// Describes the cycle provider linked to another measurement point.
    /// </summary>
    public interface IPWCycleProviderLinkInfo : IPWCycleProviderInfo
    {
    }
}
