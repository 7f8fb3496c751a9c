namespace Perception.FormulaDatabase.StandardFunctions.Cycle
{
    /// <summary>
    /// The formula function CycleHarmonicRMS: its name as formula text writes it ("@CycleHarmonicRMS ( ... )").
    /// </summary>
    public static class CycleHarmonicRMSFunctionInfo
    {
        public static string Name { get { return "CycleHarmonicRMS"; } }
    }
}
