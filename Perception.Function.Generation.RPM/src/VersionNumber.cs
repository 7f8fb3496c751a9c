/// <summary>
/// The prefix ends with a dot, so a build number can be appended directly.
/// </summary>
internal class VersionNumber
{
    /// <summary>
    /// This is the default version number for built files.
    /// </summary>
    public const string MajorMinorPrefix = "8.94.";
}
