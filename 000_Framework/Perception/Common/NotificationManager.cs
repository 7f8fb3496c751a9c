using System;
using System.Collections.Generic;

namespace Perception.Common
{
    /// <summary>The program's notifications (messages for the status bar) and who is told of them.</summary>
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
