namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// Slices the acquired data into the intervals that are averaged.
    /// </summary>
    public interface IPWDataSlicer
    {
    }
}
