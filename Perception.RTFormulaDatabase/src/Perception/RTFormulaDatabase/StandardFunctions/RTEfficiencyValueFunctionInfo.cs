namespace Perception.RTFormulaDatabase.StandardFunctions
{
    /// <summary>
    /// The formula function EfficiencyValue: its name as formula text writes it ("@EfficiencyValue ( ... )").
    /// </summary>
    public static class RTEfficiencyValueFunctionInfo
    {
        public static string Name { get { return "EfficiencyValue"; } }
    }
}
