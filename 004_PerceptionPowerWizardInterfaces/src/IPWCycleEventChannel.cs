namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// Cycles marked by the events of a channel.
    /// </summary>
    public interface IPWCycleEventChannel : IPWCycleProvider
    {
        IPWChannel Source { get; set; }
    }
}
