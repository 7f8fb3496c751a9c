namespace Perception.FormulaDatabase.StandardFunctions.Cycle
{
    /// <summary>
    /// The formula function CycleMax: its name as formula text writes it ("@CycleMax ( ... )").
    /// </summary>
    public static class CycleMaxFunctionInfo
    {
        public static string Name { get { return "CycleMax"; } }
    }
}
