namespace Perception.FormulaDatabase.StandardFunctions.Cycle
{
    /// <summary>
    /// The formula function CycleFundamentalPhase: its name as formula text writes it ("@CycleFundamentalPhase ( ... )").
    /// </summary>
    public static class CycleFundamentalPhaseFunctionInfo
    {
        public static string Name { get { return "CycleFundamentalPhase"; } }
    }
}
