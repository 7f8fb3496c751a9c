namespace Perception.PowerWizard
{
    /// <summary>
    /// The kind of a row of the user-defined variable naming grid: a group (node) row or a
    /// variable row below it.
    /// </summary>
    internal enum RowType
    {
        Parent,
        Child,
    }
}
