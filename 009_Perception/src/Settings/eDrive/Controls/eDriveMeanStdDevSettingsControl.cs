namespace Perception.Settings.eDrive.Controls
{
    /// <summary>The editor of the eDrive page eDriveMeanStdDevSettings. The eDrive settings it would edit belong to the eDrive setup
    /// sheet, which keeps them itself; the page has nothing of its own to write.</summary>
    internal class eDriveMeanStdDevSettingsControl : Perception.Settings.Controls.SettingsPanel
    {
        public eDriveMeanStdDevSettingsControl()
        {
            AddLabel("eDriveMeanStdDevSettings");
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
