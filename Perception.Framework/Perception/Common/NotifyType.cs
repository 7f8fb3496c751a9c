namespace Perception.Common
{
    /// <summary>
    /// The kind of message a notification shows.
    /// </summary>
    public enum NotifyType
    {
        eWarning,
        WARNING,
        MESSAGE,
        MessageBox,
        NotOKorCancel,
        Notification,
        Timeout,
        Information,
    }
}
