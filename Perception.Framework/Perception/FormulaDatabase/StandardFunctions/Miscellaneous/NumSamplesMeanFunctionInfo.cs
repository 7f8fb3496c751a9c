namespace Perception.FormulaDatabase.StandardFunctions.Miscellaneous
{
    /// <summary>
    /// The formula function NumSamplesMean: its name as formula text writes it ("@NumSamplesMean ( ... )").
    /// </summary>
    public static class NumSamplesMeanFunctionInfo
    {
        public static string Name { get { return "NumSamplesMean"; } }
    }
}
