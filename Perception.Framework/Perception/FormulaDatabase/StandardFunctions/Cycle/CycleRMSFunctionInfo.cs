namespace Perception.FormulaDatabase.StandardFunctions.Cycle
{
    /// <summary>
    /// The formula function CycleRMS: its name as formula text writes it ("@CycleRMS ( ... )").
    /// </summary>
    public static class CycleRMSFunctionInfo
    {
        public static string Name { get { return "CycleRMS"; } }
    }
}
