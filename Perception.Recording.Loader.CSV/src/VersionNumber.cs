/// <summary>
/// Holds a constant two-part version prefix that ends in a dot.
/// </summary>
internal class VersionNumber
{
    public VersionNumber()
    {
    }

    public const string MajorMinorPrefix = "8.94.";
}
