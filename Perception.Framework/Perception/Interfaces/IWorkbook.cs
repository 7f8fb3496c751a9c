namespace Perception.Interfaces
{
    /// <summary>A main window of the workbench.</summary>
    public interface IWorkbook
    {
    }
}
