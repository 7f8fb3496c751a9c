/*
 * Holds build-identity constants as strings and reports whether the executing assembly's file
 * version marks a release build.
 */
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System;


internal class VersionNumber
{
    public const string MajorMinorPrefix = "8.94.";
}

namespace ValvaTia
{
    [ExcludeFromCodeCoverage]
    class VersionInfo
    {
        public const string AsmBuildDay = "26210";
        public const string AsmBuildTime = "730";
        public const string AsmBuildCompany = "Example Instruments Inc";
        public const string AsmBuildYear = "2026";
        public const string AsmTfsBuildNumber = "Perception 26210.14089";
        public const string AsmTfsBranch = " v8_94";

        /// <summary>
        /// True only when the assembly's file version resource sets none of the private-build,
        /// pre-release or special-build flags.
        /// </summary>
        public static bool IsReleasedVersion
        {
            get
            {
                var loc = Assembly.GetExecutingAssembly().Location;
                System.Diagnostics.FileVersionInfo fvi = System.Diagnostics.FileVersionInfo.GetVersionInfo(loc);
                //development version?
                if (!fvi.IsPrivateBuild && !fvi.IsPreRelease && !fvi.IsSpecialBuild)
                {
                    return true;
                }

                return false;
            }
        }


        internal static bool IsFeaturePreview
        {
            get
            {
                string cFeature = "";
                int nFeature= Convert.ToInt32(cFeature);
                {
                    return false;
                }
            }
        }
    }
}
