namespace Perception.Settings.Controls
{
    /// <summary>The editor of the Workbench page: whether workbench files are compressed.</summary>
    internal class WorkbenchSettingsControl : SettingsPanel
    {
        public WorkbenchSettingsControl(WorkbenchSettings page)
        {
            var check = AddCheck("UseVwbCompression", "Compress workbench files");
            check.Checked = page.UseVwbCompression;
            check.CheckedChanged += (s, e) => page.UseVwbCompression = check.Checked;
        }
    }
}
