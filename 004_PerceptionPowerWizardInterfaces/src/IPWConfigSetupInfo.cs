namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// Describes one possible channel configuration of a measurement method.
    /// </summary>
    public interface IPWConfigSetupInfo
    {
    }
}
