namespace Perception.RTFormulaDatabase
{
    /// <summary>Tells a formula sheet when it may deploy.</summary>
    public interface IAcquisitionState
    {
        AcquisitionState CurrentState { get; }
        event AcquisitionStateChangedDelegate AcquisitionStateChanged;
    }
}
