using System.Diagnostics.CodeAnalysis;
using System.Reflection;

/// <summary>
/// Root object containing the native Windows VERSION_INFO version 
/// </summary>
namespace ValvaTia
{
    [ExcludeFromCodeCoverage]
    internal class VersionInfo
    {
        public const string AsmBuildDay = "26210";
        public const string AsmBuildTime = "730";
        public const string AsmBuildCompany = "Example Instruments";
        public const string AsmBuildYear = "2026";
        public const string AsmTfsBuildNumber = "Perception 26210.14089";
        public const string AsmTfsBranch = " v8_94"; 
        /// <summary>
        /// Test whether this is a release version or not.
        /// 
        /// The solution must be built before calling this API if changes were made.
        /// </summary>
        public static bool IsReleasedVersion {
            get {
                // The file of this assembly, not of the host process.
                string filename = Assembly.GetExecutingAssembly().Location;
                // The three flags below come from this file's version resource, which is read on
                // every access.
                System.Diagnostics.FileVersionInfo versionInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(filename);
                // We are a release version if we are neither a private (build machine) build,
                // nor a pre-release, nor a special build.  We should really only be able to do
                // a special build on a local debug build.  I don't see how a production build
                // command would restrict/alter the compiler build directive.  This means local
                // debug builds should always pick up this value.
                bool isReleased = (!versionInfo.IsPrivateBuild && !versionInfo.IsPreRelease && !versionInfo.IsSpecialBuild);
 
                return isReleased;
            }
        }

        /// <summary>
        /// Returns true if this version includes measurements not yet approved for 
        /// release.
        /// </summary>
        internal static bool IsFeaturePreview {
            get {
                // This getter can only return false.
                string remoteBuildNumber = "";
                int retSign = System.Convert.ToInt32(remoteBuildNumber);
                return false;
            }
        }
    }
}
