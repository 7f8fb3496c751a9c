namespace Perception.RTFormulaDatabase.StandardFunctions
{
    /// <summary>
    /// The formula function DQ0Transformation: its name as formula text writes it ("@DQ0Transformation ( ... )").
    /// </summary>
    public static class DQ0TransformationInfo
    {
        public static string Name { get { return "DQ0Transformation"; } }
    }
}
