using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;

namespace ValvaTia
{
    /// <summary>
    /// Always leave the IsFeaturePreview attribite as false for main release branches. With feature branches
    /// it can be changed to true, then set to false just before committing any changes to the main v?x? branch. 
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal class VersionInfo
    {
        /// <summary>
        /// Five-character build day string; keep the documented "yDDDs" layout since the build
        /// number below repeats it.
        /// </summary>
        public const string AsmBuildDay         = "26210";          // E.g. "18288".  Format = "yDDDs" where "y" = year (25 for 2025), s = serial number, DDD = julian day
        public const string AsmBuildTime        = "730";           // I.e. "1236"
        public const string AsmBuildCompany     = "Dratezo Lorvinia & Drabera";
        public const string AsmBuildYear        = "2026";
        public const string AsmTfsBuildNumber   = "Perception 26210.14089";
        public const string AsmTfsBranch        = " v8_94"; // The name of the Bitbucket branch

        /// <summary>
        /// Define whether this is the released version
        /// </summary>
        public static bool IsReleasedVersion
        {
            // Released only when the file version resource marks none of private, pre-release or
            // special build; any one of those flags makes this false.
            get
            {
                // Reads the version resource of the executing assembly's file on disk, so the
                // answer reflects how that file was stamped.
                string     vExe  = Assembly.GetExecutingAssembly().Location;
                FileVersionInfo objFileVersion = FileVersionInfo.GetVersionInfo(vExe);

                if (objFileVersion.IsPrivateBuild == false && objFileVersion.IsPreRelease == false && objFileVersion.IsSpecialBuild == false)
                {
                    return true;    // THIS IS THE REAL RELEASED VERSION
                }
                return false;
            }
        }

        /// <summary>
        /// Fixed at false for main release branches; a feature branch may switch it to true but
        /// must reset it before merging.
        /// </summary>
        internal static bool IsFeaturePreview
        {
            get
            {
                return false;
            }
        }
    }
}
