namespace Perception.CSI.Support.Sheets
{
    /// <summary>The CSI sheet that is active, if any.</summary>
    public static class Active
    {
        public static ISheet Sheet { get; set; }
    }
}
