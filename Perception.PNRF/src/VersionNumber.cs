/// <summary>
/// Holds the major.minor version prefix, ending in a dot.
/// </summary>
internal class VersionNumber
{
    public const string MajorMinorPrefix = "8.94.";
    public VersionNumber()
    {
    }
}
