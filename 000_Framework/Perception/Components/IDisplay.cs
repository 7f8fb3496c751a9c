namespace Perception.Components
{
    /// <summary>
    /// A display component of the program (a sheet that shows data).
    /// </summary>
    public interface IDisplay
    {
        string Name { get; }
    }
}
