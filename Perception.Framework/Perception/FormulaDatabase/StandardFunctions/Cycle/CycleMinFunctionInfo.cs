namespace Perception.FormulaDatabase.StandardFunctions.Cycle
{
    /// <summary>
    /// The formula function CycleMin: its name as formula text writes it ("@CycleMin ( ... )").
    /// </summary>
    public static class CycleMinFunctionInfo
    {
        public static string Name { get { return "CycleMin"; } }
    }
}
