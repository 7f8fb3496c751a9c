namespace Perception.Interfaces
{
    /// <summary>A sheet of formulas that can be looked up by name.</summary>
    public interface IFormulas
    {
        IFormula GetFormulaByName(string name);
        /// <summary>Finds a formula by name only on lines 1 to maxIndex.</summary>
        IFormula GetFormulaByName(string name, int maxIndex);
    }
}
