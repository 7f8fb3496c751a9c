/// <summary>
/// Holds the leading part of the Perception version number that version control compares against.
/// </summary>
internal class VersionNumber
{
    /// <summary>
    /// The string that defines what the three leading numbers of the Perception version number
    /// must equal in order to be perform version control.
    /// </summary>
    public const string MajorMinorPrefix = "8.94.";
}
