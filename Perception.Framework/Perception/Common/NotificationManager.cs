using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;

namespace Perception.Common
{
    /// <summary>
    /// The program's notifications (messages for the status bar) and who is told of them. A notification for
    /// the user is logged, and shown when the program has a window open.
    /// </summary>
    public class NotificationManager
    {
        private static readonly NotificationManager s_instance = new NotificationManager();
        private readonly List<string> _notifications = new List<string>();

        public static NotificationManager Instance { get { return s_instance; } }

        /// <summary>Whether notifications may pop up (once the main window is shown).</summary>
        public bool IsPopupAllowed { get; set; }

        public IList<string> Notifications
        {
            get { lock (_notifications) return _notifications.ToArray(); }
        }

        public event EventHandler<NotificationEventArgs> NotificationAddedEvent;
        public event EventHandler CountChangedEvent;
        public event EventHandler ClosedEvent;

        public static DialogResult NotifyUser(NotificationType type, NotifyType notifyType, string caption, string message, string details)
        {
            Trace.TraceWarning(caption + ": " + message);
            if (Application.OpenForms.Count == 0)
                return DialogResult.None;
            return MessageBox.Show(Application.OpenForms[0], message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        public void AddNotification(string text)
        {
            lock (_notifications)
                _notifications.Add(text);
            NotificationAddedEvent?.Invoke(this, new NotificationEventArgs(text));
            CountChangedEvent?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Removes the oldest notifications, as many as given.</summary>
        public void ClearNotifications(int count)
        {
            lock (_notifications)
                _notifications.RemoveRange(0, Math.Min(count, _notifications.Count));
            CountChangedEvent?.Invoke(this, EventArgs.Empty);
        }

        public void Close()
        {
            ClosedEvent?.Invoke(this, EventArgs.Empty);
        }
    }
}
