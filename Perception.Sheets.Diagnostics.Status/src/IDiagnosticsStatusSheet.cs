namespace Perception.Sheets.Diagnostics.Status
{
    /// <summary>The diagnostics status sheet, as the program finds it among its sheets.</summary>
    public interface IDiagnosticsStatusSheet : ISheet
    {
    }
}
