namespace Perception.Common
{
    /// <summary>How a software update is started.</summary>
    public enum RunType
    {
        Automatic = 0,
        Manual = 1,
    }
}
