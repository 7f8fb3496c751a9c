namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// How cycles are detected in a power setup.
    /// </summary>
    public interface IPWCycleSetup
    {
        /// <summary>Whether the acquisition's own cycle setup is used.</summary>
        bool UseAcquisitionCycleSetup { get; set; }

        /// <summary>The number of cycles the acquisition setup takes.</summary>
        int AcquisitionNrOfCycles { get; set; }
    }
}
