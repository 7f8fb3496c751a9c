namespace Perception.RTFormulaDatabase
{
    /// <summary>Which columns a formula file gets: the formula fields only (0), or the publishing fields too.</summary>
    public enum enumRTFormulasFlag
    {
        Formulas = 0,
        FormulasAndPublishing = 1,
    }
}
