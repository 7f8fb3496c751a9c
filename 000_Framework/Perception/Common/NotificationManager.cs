using System.Diagnostics;
using System.Windows.Forms;

namespace Perception.Common
{
    /// <summary>
    /// Tells the user about something that went wrong. Every notification is logged, and shown
    /// when the program has a window open.
    /// </summary>
    public static class NotificationManager
    {
        public static DialogResult NotifyUser(NotificationType type, NotifyType notifyType, string caption, string message, string details)
        {
            Trace.TraceWarning(caption + ": " + message);
            if (Application.OpenForms.Count == 0)
                return DialogResult.None;
            return MessageBox.Show(Application.OpenForms[0], message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }
}
