namespace Perception.Sheets.Diagnostics.Status
{
    /// <summary>The health of a mainframe, recorder or channel, from its hardware pool entries.</summary>
    public enum DiagnosticsStat
    {
        OK = 0,
        Warning = 1,
        Critical = 2,
    }
}
