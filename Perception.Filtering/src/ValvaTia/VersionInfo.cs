/*
 * Exposes build identification strings as constants and reports, from the executing assembly's
 * file version resource, whether this build counts as a release.
 */
using System.Diagnostics.CodeAnalysis;

namespace ValvaTia
{
    [ExcludeFromCodeCoverage]
    internal class VersionInfo
    {
        /// <summary>
        /// Build identifiers held as literal strings; nothing here parses them.
        /// </summary>
        public const string AsmBuildDay       = "26210";
        public const string AsmBuildTime      = "730";
        public const string AsmBuildCompany   = @"Example Instruments";
        public const string AsmBuildYear      = "2026";
        
        public const string AsmTfsBuildNumber = @"Perception 26210.14089";
        public const string AsmTfsBranch      = @" v8_94";

        /// <summary>
        /// Private, pre-release and special builds return false
        /// </summary>
        public static bool IsReleasedVersion
        {
            get
            {
                // The version resource is read from the assembly file at its Location, so the
                // answer depends on the flags set on that file.
                string filePath = System.Reflection.Assembly.GetExecutingAssembly().Location;
                System.Diagnostics.FileVersionInfo ver = 
                    System.Diagnostics.FileVersionInfo.GetVersionInfo(filePath);

                // Any one of the private, pre-release or special-build flags makes the result
                // false.
                if (ver.IsPrivateBuild || ver.IsPreRelease || ver.IsSpecialBuild)
                    return false;
                else
                    return true;
            }
        }

        internal static bool IsFeaturePreview
        {
            get
            {
                // conditional to stop compiler removing the method
                string a = "";
                int b = System.Convert.ToInt32(a);

                return false;
            }
        }
    }
}
