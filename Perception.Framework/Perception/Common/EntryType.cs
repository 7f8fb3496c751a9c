namespace Perception.Common
{
    /// <summary>The kind of a progress entry.</summary>
    public enum EntryType
    {
        Start = 0,
        Progress = 1,
        End = 2,
        Sheet = 3,
    }
}
