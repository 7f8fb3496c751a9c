namespace Perception.FormulaDatabase.StandardFunctions
{
    /// <summary>
    /// The formula function DegreesToRadians: its name as formula text writes it ("@DegreesToRadians ( ... )").
    /// </summary>
    public static class DegreesToRadiansFunction_Info
    {
        public static string Name { get { return "DegreesToRadians"; } }
    }
}
