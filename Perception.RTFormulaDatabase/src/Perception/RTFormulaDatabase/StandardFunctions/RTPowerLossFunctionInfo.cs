namespace Perception.RTFormulaDatabase.StandardFunctions
{
    /// <summary>
    /// The formula function PowerLoss: its name as formula text writes it ("@PowerLoss ( ... )").
    /// </summary>
    public static class RTPowerLossFunctionInfo
    {
        public static string Name { get { return "PowerLoss"; } }
    }
}
