namespace Perception.Sheets.Diagnostics.Status
{
    /// <summary>The restriction IDs of the sheet's toolbar items (their Tag).</summary>
    public enum HardwareDiagnosticsSheetRestrictionsID
    {
        Refresh = 1,
    }
}
