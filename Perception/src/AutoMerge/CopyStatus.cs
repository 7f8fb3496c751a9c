namespace Perception.AutoMerge
{
    /// <summary>Where the copy of one mainframe file for an auto merge stands.</summary>
    internal enum CopyStatus
    {
        Unprocessed = 0,
        Copied = 1,
        Failed = 2,
    }
}
