namespace Perception.FormulaDatabase.StandardFunctions.Cycle
{
    /// <summary>
    /// The formula function CycleFundamentalRMS: its name as formula text writes it ("@CycleFundamentalRMS ( ... )").
    /// </summary>
    public static class CycleFundamentalRMSFunctionInfo
    {
        public static string Name { get { return "CycleFundamentalRMS"; } }
    }
}
