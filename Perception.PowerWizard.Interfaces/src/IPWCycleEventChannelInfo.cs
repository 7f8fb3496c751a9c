namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// Describes the channel cycle event provider.
    /// </summary>
    public interface IPWCycleEventChannelInfo : IPWCycleProviderInfo
    {
    }
}
