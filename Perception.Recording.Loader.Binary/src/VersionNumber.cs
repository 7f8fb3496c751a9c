/// <summary>
/// Holds the major and minor version prefix as a string constant.
/// </summary>
internal class VersionNumber
{
    public const string MajorMinorPrefix = "8.94.";
}
