namespace Perception.Settings.eDrive.Controls
{
    /// <summary>The editor of the eDrive page eDriveSetupUIBehavior. The eDrive settings it would edit belong to the eDrive setup
    /// sheet, which keeps them itself; the page has nothing of its own to write.</summary>
    internal class eDriveSetupUIBehaviorControl : Perception.Settings.Controls.SettingsPanel
    {
        public eDriveSetupUIBehaviorControl()
        {
            AddLabel("eDriveSetupUIBehavior");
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
