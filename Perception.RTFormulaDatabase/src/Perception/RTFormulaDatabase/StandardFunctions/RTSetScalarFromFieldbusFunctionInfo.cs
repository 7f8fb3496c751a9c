namespace Perception.RTFormulaDatabase.StandardFunctions
{
    /// <summary>
    /// The formula function SetScalarFromFieldbus: its name as formula text writes it ("@SetScalarFromFieldbus ( ... )").
    /// </summary>
    public static class RTSetScalarFromFieldbusFunctionInfo
    {
        public static string Name { get { return "SetScalarFromFieldbus"; } }
    }
}
