namespace Perception.RTFormulaDatabase.StandardFunctions
{
    /// <summary>
    /// The formula function NumSamplesStdDev: its name as formula text writes it ("@NumSamplesStdDev ( ... )").
    /// </summary>
    public static class RTNumSamplesStdDevFunctionInfo
    {
        public static string Name { get { return "NumSamplesStdDev"; } }
    }
}
