namespace Perception.PowerWizard.Interfaces
{
    public enum PWAcquisitionState
    {
        /// <summary>
        /// Idle means no acquisition; Paused keeps the recording open.
        /// </summary>
        Idle,
        Preview,
        Record,
        Paused
    }
}
