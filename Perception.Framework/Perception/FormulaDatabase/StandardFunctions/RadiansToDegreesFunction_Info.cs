namespace Perception.FormulaDatabase.StandardFunctions
{
    /// <summary>
    /// The formula function RadiansToDegrees: its name as formula text writes it ("@RadiansToDegrees ( ... )").
    /// </summary>
    public static class RadiansToDegreesFunction_Info
    {
        public static string Name { get { return "RadiansToDegrees"; } }
    }
}
