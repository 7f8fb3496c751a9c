namespace Perception.RTFormulaDatabase
{
    /// <summary>Whether acquisition and storage are idle, so formulas may be deployed.</summary>
    public enum AcquisitionState
    {
        NotIdle = 0,
        Idle = 1,
    }

    public delegate void AcquisitionStateChangedDelegate(AcquisitionState newState);

    /// <summary>Tells a formula sheet when it may deploy.</summary>
    public interface IAcquisitionState
    {
        AcquisitionState CurrentState { get; }
        event AcquisitionStateChangedDelegate AcquisitionStateChanged;
    }
}
