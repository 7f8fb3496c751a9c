namespace Perception
{
    /// <summary>The WorkbenchCompression setting: not set yet, off or on.</summary>
    public enum VwbCompressionValue
    {
        NotSet = 0,
        Disabled = 1,
        Enabled = 2,
    }
}
