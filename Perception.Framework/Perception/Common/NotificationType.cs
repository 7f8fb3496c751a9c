namespace Perception.Common
{
    /// <summary>
    /// How a notification may be handled; suppressable ones can be switched off by the user.
    /// </summary>
    public enum NotificationType
    {
        eSuppressable,
        MESSAGE_BOX,
        Error,
        ERROR = Error,
        INFORMATION,
        PopupMessage,
    }
}
