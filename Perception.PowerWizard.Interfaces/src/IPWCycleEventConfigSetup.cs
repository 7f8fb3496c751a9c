namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// Cycles marked by the events of a channel configuration (e.g. its reference pulse).
    /// </summary>
    public interface IPWCycleEventConfigSetup : IPWCycleProvider
    {
        IPWConfigSetup ConfigSetup { get; set; }
    }
}
