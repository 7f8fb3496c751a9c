using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace Perception.Common
{
    /// <summary>Tells the user of an event: always in the trace log, and in a message box where asked.</summary>
    public static class NotificationManager
    {
        public static void NotifyUser(NotificationType notificationType, NotifyType notifyType, string category, string detail, string message)
        {
            Trace.WriteLine(string.Format("{0} [{1}] {2}: {3}", notifyType, category, message, detail));
            if (notificationType == NotificationType.MESSAGE_BOX && Environment.UserInteractive)
            {
                MessageBoxIcon icon = notifyType == NotifyType.ERROR ? MessageBoxIcon.Error : notifyType == NotifyType.WARNING ? MessageBoxIcon.Warning : MessageBoxIcon.Information;
                MessageBox.Show(message, category, MessageBoxButtons.OK, icon);
            }
        }
    }
}
