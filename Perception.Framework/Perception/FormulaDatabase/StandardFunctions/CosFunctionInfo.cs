namespace Perception.FormulaDatabase.StandardFunctions
{
    /// <summary>
    /// The formula function Cos: its name as formula text writes it ("@Cos ( ... )").
    /// </summary>
    public static class CosFunctionInfo
    {
        public static string Name { get { return "Cos"; } }
    }
}
