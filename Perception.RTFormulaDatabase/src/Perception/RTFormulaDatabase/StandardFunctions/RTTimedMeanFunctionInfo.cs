namespace Perception.RTFormulaDatabase.StandardFunctions
{
    /// <summary>
    /// The formula function TimedMean: its name as formula text writes it ("@TimedMean ( ... )").
    /// </summary>
    public static class RTTimedMeanFunctionInfo
    {
        public static string Name { get { return "TimedMean"; } }
    }
}
