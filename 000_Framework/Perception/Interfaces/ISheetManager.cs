namespace Perception.Interfaces
{
    /// <summary>Creates, keeps and shows the sheets of the workbench.</summary>
    public interface ISheetManager
    {
        int Count { get; }
    }
}
