/// <summary>
/// Holds the major.minor version prefix, ending in a dot so further version parts can follow.
/// </summary>
class VersionNumber
{
    public const string MajorMinorPrefix = "8.94.";
}
