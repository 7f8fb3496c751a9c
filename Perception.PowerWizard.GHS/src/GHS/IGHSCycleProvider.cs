namespace Perception.PowerWizard.GHS
{
    /// <summary>
    /// A formula that detects cycles; CycleCount is the formula text of the number of cycles it gives.
    /// </summary>
    internal interface IGHSCycleProvider
    {
        string CycleCount { get; }
    }
}
