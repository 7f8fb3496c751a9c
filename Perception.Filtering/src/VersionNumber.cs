/// <summary>
/// Holds the major and minor version prefix, ending in a dot, as a compile-time constant.
/// </summary>
internal class VersionNumber
{
    public const string MajorMinorPrefix = "8.94.";
}
