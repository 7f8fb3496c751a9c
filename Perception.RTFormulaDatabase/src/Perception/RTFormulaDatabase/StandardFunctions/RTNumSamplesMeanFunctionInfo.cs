namespace Perception.RTFormulaDatabase.StandardFunctions
{
    /// <summary>
    /// The formula function NumSamplesMean: its name as formula text writes it ("@NumSamplesMean ( ... )").
    /// </summary>
    public static class RTNumSamplesMeanFunctionInfo
    {
        public static string Name { get { return "NumSamplesMean"; } }
    }
}
