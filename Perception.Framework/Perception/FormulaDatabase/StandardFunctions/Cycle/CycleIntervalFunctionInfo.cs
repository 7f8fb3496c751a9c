namespace Perception.FormulaDatabase.StandardFunctions.Cycle
{
    /// <summary>
    /// The formula function CycleInterval: its name as formula text writes it ("@CycleInterval ( ... )").
    /// </summary>
    public static class CycleIntervalFunctionInfo
    {
        public static string Name { get { return "CycleInterval"; } }
    }
}
