namespace Perception.RTFormulaDatabase.StandardFunctions
{
    /// <summary>
    /// The formula function TimedStdDev: its name as formula text writes it ("@TimedStdDev ( ... )").
    /// </summary>
    public static class RTTimedStdDevFunctionInfo
    {
        public static string Name { get { return "TimedStdDev"; } }
    }
}
