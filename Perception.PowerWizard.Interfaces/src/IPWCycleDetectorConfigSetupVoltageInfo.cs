namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// Describes the cycle detector on the voltage channel of the measurement point that uses it.
    /// </summary>
    public interface IPWCycleDetectorConfigSetupVoltageInfo : IPWCycleProviderInfo
    {
    }
}
