using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;

namespace ValvaTia
{
  [ExcludeFromCodeCoverage]
  internal class VersionInfo
  {
    /// <summary>
    /// Build stamp values are constant strings, so each build must rewrite them for them to stay
    /// current.
    /// </summary>
    public const string AsmBuildDay = "26210";
    public const string AsmBuildTime = "730";
    public const string AsmBuildCompany = "Dratezo Lorvinia & Drabera";
    public const string AsmBuildYear = "2026";
    public const string AsmTfsBuildNumber = "Perception 26210.14089";
    public const string AsmTfsBranch = " v8_94";

    /// <summary>
    /// Gets a value indicating whether this instance is a released version.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance is a released version; otherwise, <c>false</c>.
    /// </value>
    public static bool IsReleasedVersion
    { 
      get
      {
        // This reads the file version resource of the running assembly, so the flags come from how
        // the file was stamped, not from any code setting.
        string location = Assembly.GetExecutingAssembly().Location;
        var fvi = FileVersionInfo.GetVersionInfo(location);
        // A build counts as released only when none of the private, prerelease or special flags
        // are set.
        return !(fvi.IsPrivateBuild || fvi.IsPreRelease || fvi.IsSpecialBuild);
      }
    }

#pragma warning disable 1692, 1591

    /// <summary>
    /// Gets a value indicating whether the current code branch is in Feature Preview.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is Feature Preview; otherwise, <c>false</c>.
    /// </value>
    internal static bool IsFeaturePreview
    {
      get
      {
        int fp;
        // The parse result is not used; the property always returns false.
        int.TryParse("", out fp);
        return false;
      }
    }

#pragma warning restore 1692, 1591
  }
}
