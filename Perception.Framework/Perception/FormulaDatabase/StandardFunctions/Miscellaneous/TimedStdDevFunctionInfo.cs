namespace Perception.FormulaDatabase.StandardFunctions.Miscellaneous
{
    /// <summary>
    /// The formula function TimedStdDev: its name as formula text writes it ("@TimedStdDev ( ... )").
    /// </summary>
    public static class TimedStdDevFunctionInfo
    {
        public static string Name { get { return "TimedStdDev"; } }
    }
}
