namespace Perception.Interfaces
{
    /// <summary>A docking pane of a workbook.</summary>
    public interface IDockingPane
    {
        PaneType PaneType { get; }
        string Text { get; }
    }
}
