namespace Perception.Interfaces
{
    /// <summary>Keeps the named components (displays, ...) of the workbench.</summary>
    public interface IComponentManager
    {
        int Count { get; }

        /// <summary>The component of that name, or null.</summary>
        object this[string name] { get; }
    }
}
