namespace Perception.RTFormulaDatabase
{
    /// <summary>The settings of a formula line whose usage (writeable, locked) can be asked for.</summary>
    public enum RTFormulaCapabilities
    {
        RTFormulaCapabilities_Name,
        RTFormulaCapabilities_Expression,
        Channels,
        ResultType,
    }
}
