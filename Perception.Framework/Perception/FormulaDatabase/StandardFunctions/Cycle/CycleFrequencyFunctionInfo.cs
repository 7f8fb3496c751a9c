namespace Perception.FormulaDatabase.StandardFunctions.Cycle
{
    /// <summary>
    /// The formula function CycleFrequency: its name as formula text writes it ("@CycleFrequency ( ... )").
    /// </summary>
    public static class CycleFrequencyFunctionInfo
    {
        public static string Name { get { return "CycleFrequency"; } }
    }
}
