namespace Perception.PowerWizard.GHS
{
    /// <summary>
    /// A formula that works per cycle; Resolved is false when no cycle source was found for it.
    /// </summary>
    internal interface IGHSCycleDependantFunction
    {
        bool Resolved { get; }
    }
}
