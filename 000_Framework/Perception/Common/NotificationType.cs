namespace Perception.Common
{
    /// <summary>How a notification reaches the user.</summary>
    public enum NotificationType
    {
        LOG = 0,
        MESSAGE_BOX = 1,
    }
}
