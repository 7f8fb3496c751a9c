namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// Interface to provide a time interval (cycle time) to slice the data
    /// </summary>
    public interface IPWCycleTimeProvider
    {
        /// <summary>
        /// Gets the time interval out of this provider and a quality attribute on them. Same
        /// as the CycleSlicingInfo in the cycle provider.
        /// </summary>
        /// <param name="start">Start time of the time cycle</param>
        /// <param name="end">End time of the time cycle</param>
        void GetLastCycleTime(ref double start, ref double end);
    }
}
