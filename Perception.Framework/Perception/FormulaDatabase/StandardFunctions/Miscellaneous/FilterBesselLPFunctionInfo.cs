namespace Perception.FormulaDatabase.StandardFunctions.Miscellaneous
{
    /// <summary>
    /// The formula function FilterBesselLP: its name as formula text writes it ("@FilterBesselLP ( ... )").
    /// </summary>
    public static class FilterBesselLPFunctionInfo
    {
        public static string Name { get { return "FilterBesselLP"; } }
    }
}
