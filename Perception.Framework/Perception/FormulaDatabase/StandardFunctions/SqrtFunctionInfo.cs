namespace Perception.FormulaDatabase.StandardFunctions
{
    /// <summary>
    /// The formula function Sqrt: its name as formula text writes it ("@Sqrt ( ... )").
    /// </summary>
    public static class SqrtFunctionInfo
    {
        public static string Name { get { return "Sqrt"; } }
    }
}
