namespace Perception.FormulaDatabase.StandardFunctions.Miscellaneous
{
    /// <summary>
    /// The formula function TimedMean: its name as formula text writes it ("@TimedMean ( ... )").
    /// </summary>
    public static class TimedMeanFunctionInfo
    {
        public static string Name { get { return "TimedMean"; } }
    }
}
