namespace Perception.Interfaces
{
    /// <summary>A formula line, as found by name in a formula sheet (IFormulas).</summary>
    public interface IFormula
    {
        /// <summary>The formula's name.</summary>
        string GetName();
    }
}
