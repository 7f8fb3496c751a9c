namespace Perception.Interfaces
{
    /// <summary>Keeps the named components (displays, ...) of the workbench.</summary>
    public interface IComponentManager
    {
        int Count { get; }
    }
}
