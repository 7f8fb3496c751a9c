namespace Perception.Interfaces
{
    /// <summary>A display component of the workbench, known by its user name.</summary>
    public interface IDisplay
    {
        string UserName { get; }
    }
}
