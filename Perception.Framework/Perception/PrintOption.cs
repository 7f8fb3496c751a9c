namespace Perception
{
    /// <summary>How a sheet prints.</summary>
    public enum PrintOption
    {
        Print = 0,
        PrintPreview = 1,
    }
}
