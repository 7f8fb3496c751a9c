/*
 * Lists the notification manager's notifications one per line. The text is fixed at construction,
 * so later notifications do not appear.
 */
using System;
using Perception.Common;

namespace Perception.Dialogs
{
    /// <summary>Shows the recent notifications.</summary>
    public class RecentNotificationsDialog : SimpleDialog
    {
        public RecentNotificationsDialog() : base("Notifications", string.Join(Environment.NewLine, NotificationManager.Instance.Notifications))
        {
        }
    }
}
