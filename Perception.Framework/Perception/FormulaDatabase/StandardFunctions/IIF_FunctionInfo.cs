namespace Perception.FormulaDatabase.StandardFunctions
{
    /// <summary>
    /// The formula function IIF: its name as formula text writes it ("@IIF ( ... )").
    /// </summary>
    public static class IIF_FunctionInfo
    {
        public static string Name { get { return "IIF"; } }
    }
}
