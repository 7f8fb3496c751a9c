namespace Perception.RTFormulaDatabase.StandardFunctions
{
    /// <summary>
    /// The formula function HWFilter: its name as formula text writes it ("@HWFilter ( ... )").
    /// </summary>
    public static class RTHWFilterInfo
    {
        public static string Name { get { return "HWFilter"; } }
    }
}
