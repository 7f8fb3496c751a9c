namespace Perception.FormulaDatabase.StandardFunctions.Cycle
{
    /// <summary>
    /// The formula function CycleDetect: its name as formula text writes it ("@CycleDetect ( ... )").
    /// </summary>
    public static class CycleDetectFunctionInfo
    {
        public static string Name { get { return "CycleDetect"; } }
    }
}
