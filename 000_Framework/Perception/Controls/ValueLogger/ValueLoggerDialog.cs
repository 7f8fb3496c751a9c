namespace Perception.Controls.ValueLogger
{
    /// <summary>The log file configuration: whether entries may be made by hand.</summary>
    public class ValueLoggerDialog : Perception.Dialogs.SimpleDialog
    {
        public ValueLoggerDialog() : base("Log file", "Manual entries: " + (ValueLogger.Instance.AllowManualEntries ? "on" : "off"))
        {
        }
    }
}
