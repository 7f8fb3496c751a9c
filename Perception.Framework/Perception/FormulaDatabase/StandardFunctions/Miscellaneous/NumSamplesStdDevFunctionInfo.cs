namespace Perception.FormulaDatabase.StandardFunctions.Miscellaneous
{
    /// <summary>
    /// The formula function NumSamplesStdDev: its name as formula text writes it ("@NumSamplesStdDev ( ... )").
    /// </summary>
    public static class NumSamplesStdDevFunctionInfo
    {
        public static string Name { get { return "NumSamplesStdDev"; } }
    }
}
