namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// Describes the reference pulse cycle event provider.
    /// </summary>
    public interface IPWCycleEventConfigSetupReferencePulseInfo : IPWCycleProviderInfo
    {
    }
}
