namespace Perception.Settings.Display.Controls
{
    /// <summary>The editor of the display page Layout. The display settings it would edit belong to the displays, which
    /// keep them themselves; the page has nothing of its own to write.</summary>
    internal class LayoutControl : Perception.Settings.Controls.SettingsPanel
    {
        public LayoutControl()
        {
            AddLabel("Layout");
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
