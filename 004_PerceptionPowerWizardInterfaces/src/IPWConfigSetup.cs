namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// The channel configuration a measurement method uses.
    /// </summary>
    public interface IPWConfigSetup
    {
    }
}
