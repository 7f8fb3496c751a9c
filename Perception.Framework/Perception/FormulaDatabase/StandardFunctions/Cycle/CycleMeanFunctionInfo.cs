namespace Perception.FormulaDatabase.StandardFunctions.Cycle
{
    /// <summary>
    /// The formula function CycleMean: its name as formula text writes it ("@CycleMean ( ... )").
    /// </summary>
    public static class CycleMeanFunctionInfo
    {
        public static string Name { get { return "CycleMean"; } }
    }
}
