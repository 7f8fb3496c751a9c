namespace Perception.Settings.eDrive.Controls
{
    /// <summary>The editor of the eDrive page eDriveSetupParameters. The eDrive settings it would edit belong to the eDrive setup
    /// sheet, which keeps them itself; the page has nothing of its own to write.</summary>
    internal class eDriveSetupParametersControl : Perception.Settings.Controls.SettingsPanel
    {
        public eDriveSetupParametersControl()
        {
            AddLabel("eDriveSetupParameters");
        }

        internal bool Apply()
        {
            return true;
        }

        internal void Default()
        {
        }
    }
}
