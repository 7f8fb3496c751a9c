namespace Perception.Interfaces
{
    /// <summary>The kinds of docking panes of a workbook.</summary>
    public enum PaneType
    {
        None = 0,
        PerceptionKeys = 1,
        UserKeyGroup = 2,
    }
}
