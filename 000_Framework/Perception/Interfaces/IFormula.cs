namespace Perception.Interfaces
{
    /// <summary>A formula line, as found by name in a formula sheet (IFormulas).</summary>
    public interface IFormula
    {
    }
}
