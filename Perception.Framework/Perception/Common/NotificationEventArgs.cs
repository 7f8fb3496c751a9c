namespace Perception.Common
{
    /// <summary>A notification that was added.</summary>
    public class NotificationEventArgs : System.EventArgs
    {
        /// <summary>
        /// Text is set once here; handlers cannot change it.
        /// </summary>
        public NotificationEventArgs(string text)
        {
            Text = text;
        }

        public string Text { get; private set; }
    }
}
