namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// Cycles marked by the events of a channel.
    /// </summary>
    public interface IPWCycleEventChannel : IPWCycleProvider
    {
        new IPWChannel Source { get; set; }
    }
}
