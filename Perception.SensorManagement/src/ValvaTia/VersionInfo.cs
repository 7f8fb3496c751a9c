/*
 * Holds build-stamp constants for the assembly and reports, from its file version resource,
 * whether the running build counts as released.
 */
using System;
using System.Reflection;

namespace ValvaTia
{
    using System;

    /// <summary>
    /// Keeps this class out of code coverage results.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    internal class VersionInfo
    {
        public const string AsmBuildDay = "26210";


        public const string AsmBuildTime = "730";


        public const string AsmBuildCompany = "Example Instruments";


        public const string AsmBuildYear = "2026";


        public const string AsmTfsBuildNumber = "Perception 26210.14089";


        public const string AsmTfsBranch = " v8_94";


        /// <summary>
        /// Reads the version resource of the executing assembly's file on every access and returns
        /// false if the private, pre-release or special build flag is set.
        /// </summary>
        public static bool IsReleasedVersion
        {
            get
            {
                string filePath = System.Reflection.Assembly.GetExecutingAssembly().Location;
                System.Diagnostics.FileVersionInfo info = System.Diagnostics.FileVersionInfo.GetVersionInfo(filePath);

                if (
                    info.IsPrivateBuild
                    ||
                    info.IsPreRelease
                    ||
                    info.IsSpecialBuild
                   )
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }


        internal static bool IsFeaturePreview
        {
            get
            {
                const string switchValue = "";
                int i = Convert.ToInt32(switchValue);

                return false;
            }
        }
    }
}
