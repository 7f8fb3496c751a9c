namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// Describes the cycle detector on the current channel of the measurement point that uses it.
    /// </summary>
    public interface IPWCycleDetectorConfigSetupCurrentInfo : IPWCycleProviderInfo
    {
    }
}
