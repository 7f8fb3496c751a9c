namespace Perception.Common
{
    /// <summary>Severity of a notification.</summary>
    public enum NotifyType
    {
        INFORMATION = 0,
        WARNING = 1,
        ERROR = 2,
    }
}
