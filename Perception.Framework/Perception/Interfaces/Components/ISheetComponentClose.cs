namespace Perception.Interfaces.Components
{
    /// <summary>A sheet component that says whether the user may close it.</summary>
    public interface ISheetComponentClose
    {
        bool CloseEnabled { get; }
    }
}
