namespace Perception.FormulaDatabase.StandardFunctions.Cycle
{
    /// <summary>
    /// The formula function CycleRPM: its name as formula text writes it ("@CycleRPM ( ... )").
    /// </summary>
    public static class CycleRPMFunctionInfo
    {
        public static string Name { get { return "CycleRPM"; } }
    }
}
