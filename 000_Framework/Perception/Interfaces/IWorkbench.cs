namespace Perception.Interfaces
{
    /// <summary>The program's workbench: its workbooks and the data kept in the workbench file.</summary>
    public interface IWorkbench
    {
        IWorkbook PrimaryWorkbook { get; }
        IWorkbook ActiveWorkbook { get; }
    }
}
