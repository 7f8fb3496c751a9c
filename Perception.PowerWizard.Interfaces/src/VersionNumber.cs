// Major.Minor part of the version number
internal class VersionNumber {
    /// <summary>
    /// Ends with a dot so the remaining version parts can be appended directly.
    /// </summary>
    public const string MajorMinorPrefix = "8.94.";
}
