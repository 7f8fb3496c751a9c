namespace Perception.MU.Interfaces
{
    /// <summary>
    /// A sensor of the measurement uncertainty catalogues.
    /// </summary>
    public interface IBaseSensor
    {
        string Name { get; }
    }
}
