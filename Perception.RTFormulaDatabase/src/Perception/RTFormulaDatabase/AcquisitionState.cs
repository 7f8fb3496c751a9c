namespace Perception.RTFormulaDatabase
{
    /// <summary>Whether acquisition and storage are idle, so formulas may be deployed.</summary>
    public enum AcquisitionState
    {
        NotIdle = 0,
        Idle = 1,
    }
}
