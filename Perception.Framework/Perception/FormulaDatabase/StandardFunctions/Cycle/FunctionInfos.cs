namespace Perception.FormulaDatabase.StandardFunctions.Cycle
{
    /// <summary>
    /// Function infos the formula texts name through this class (FunctionInfos.CycleTCAverageFunctionInfo).
    /// </summary>
    public static class FunctionInfos
    {
        /// <summary>
        /// The formula function CycleTCAverage: its name as formula text writes it ("@CycleTCAverage ( ... )").
        /// </summary>
        public static class CycleTCAverageFunctionInfo
        {
            public static string Name { get { return "CycleTCAverage"; } }
        }
    }
}
