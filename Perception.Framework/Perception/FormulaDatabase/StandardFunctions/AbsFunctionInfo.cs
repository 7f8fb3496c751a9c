namespace Perception.FormulaDatabase.StandardFunctions
{
    /// <summary>
    /// The formula function Abs: its name as formula text writes it ("@Abs ( ... )").
    /// </summary>
    public static class AbsFunctionInfo
    {
        public static string Name { get { return "Abs"; } }
    }
}
