namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// A source of cycles (start/end times) that measurement points average over.
    /// </summary>
    public interface IPWCycleProvider
    {
    }
}
