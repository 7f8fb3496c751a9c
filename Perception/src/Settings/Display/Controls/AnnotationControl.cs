namespace Perception.Settings.Display.Controls
{
    /// <summary>The editor of the display page Annotation. The display settings it would edit belong to the displays, which
    /// keep them themselves; the page has nothing of its own to write.</summary>
    internal class AnnotationControl : Perception.Settings.Controls.SettingsPanel
    {
        public AnnotationControl()
        {
            AddLabel("Annotation");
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
