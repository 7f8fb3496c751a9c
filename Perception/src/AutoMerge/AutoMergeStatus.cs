namespace Perception.AutoMerge
{
    /// <summary>Where the auto merge of a recording stands.</summary>
    public enum AutoMergeStatus
    {
        None = 0,
        Merging = 1,
        MergeSucceeded = 2,
        MergeFailed = 3,
    }
}
