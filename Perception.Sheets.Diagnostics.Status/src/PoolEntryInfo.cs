namespace Perception.Sheets.Diagnostics.Status
{
    /// <summary>
    /// A hardware pool entry shown by the sheet, with its limits: below AlarmLevelLow or from AlarmLevelHigh up is
    /// critical, below WarningLevelLow or above WarningLevelHigh a warning. An entry given no limits has none.
    /// </summary>
    public class PoolEntryInfo
    {
        public string Name { get; set; }
        public string ToolTip { get; set; }
        public double AlarmLevelLow { get; set; } = double.NegativeInfinity;
        public double WarningLevelLow { get; set; } = double.NegativeInfinity;
        public double WarningLevelHigh { get; set; } = double.PositiveInfinity;
        public double AlarmLevelHigh { get; set; } = double.PositiveInfinity;
    }
}
