namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// Cycles of a fixed time interval.
    /// </summary>
    public interface IPWCycleInterval : IPWCycleProvider
    {
        double Interval { get; set; }
    }
}
