namespace Perception.RTFormulaDatabase.StandardFunctions
{
    /// <summary>
    /// The formula function EfficiencyMode: its name as formula text writes it ("@EfficiencyMode ( ... )").
    /// </summary>
    public static class RTEfficiencyModeFunctionInfo
    {
        public static string Name { get { return "EfficiencyMode"; } }
    }
}
