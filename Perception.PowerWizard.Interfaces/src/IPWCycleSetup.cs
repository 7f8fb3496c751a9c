namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// How cycles are detected in a power setup.
    /// </summary>
    public interface IPWCycleSetup
    {
        /// <summary>
        /// Whether the acquisition counts cycles (the setup's UseAcquisitionCycleSetup).
        /// </summary>
        bool UseAcquisitionCycleSetup { get; set; }

        /// <summary>
        /// The number of cycles the acquisition counts (the setup's AcquisitionNrOfCycles).
        /// </summary>
        int AcquisitionNrOfCycles { get; set; }
    }
}
