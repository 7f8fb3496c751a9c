namespace Perception.FormulaDatabase.StandardFunctions.eDrive
{
    /// <summary>
    /// The formula function PowerLoss: its name as formula text writes it ("@PowerLoss ( ... )").
    /// </summary>
    public static class PowerLossFunctionInfo
    {
        public static string Name { get { return "PowerLoss"; } }
    }
}
