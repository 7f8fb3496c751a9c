namespace Perception.Interfaces
{
    /// <summary>The order recordings of a folder are stepped through.</summary>
    public enum FileSorting
    {
        ByName = 0,
        ByDateCreated = 1,
        BySize = 2,
    }
}
