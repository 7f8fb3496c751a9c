namespace Perception.Settings.eDrive.Controls
{
    /// <summary>The editor of the eDrive page eDriveSetpointsSettings. The eDrive settings it would edit belong to the eDrive setup
    /// sheet, which keeps them itself; the page has nothing of its own to write.</summary>
    internal class eDriveSetpointsSettingsControl : Perception.Settings.Controls.SettingsPanel
    {
        public eDriveSetpointsSettingsControl()
        {
            AddLabel("eDriveSetpointsSettings");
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
