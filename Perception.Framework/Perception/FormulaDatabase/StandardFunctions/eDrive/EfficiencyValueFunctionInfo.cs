namespace Perception.FormulaDatabase.StandardFunctions.eDrive
{
    /// <summary>
    /// The formula function EfficiencyValue: its name as formula text writes it ("@EfficiencyValue ( ... )").
    /// </summary>
    public static class EfficiencyValueFunctionInfo
    {
        public static string Name { get { return "EfficiencyValue"; } }
    }
}
