namespace Perception.FormulaDatabase.StandardFunctions.eDrive
{
    /// <summary>
    /// The formula function EfficiencyMode: its name as formula text writes it ("@EfficiencyMode ( ... )").
    /// </summary>
    public static class EfficiencyModeFunctionInfo
    {
        public static string Name { get { return "EfficiencyMode"; } }
    }
}
