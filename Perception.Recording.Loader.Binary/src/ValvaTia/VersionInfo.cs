/*
 * Holds build-stamp constants for the assembly and reports whether its file version resource marks
 * it as a release.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Resources;
using System.Diagnostics.CodeAnalysis;

namespace ValvaTia
{
    [ExcludeFromCodeCoverage]
    internal class VersionInfo
    {
        public const string AsmBuildDay = "26210";
        public const string AsmBuildTime = "730";
        public const string AsmBuildCompany = @"Dratezo Lorvinia & Drabera";
        public const string AsmBuildYear = "2026"; 
        public const string AsmTfsBuildNumber = "Perception 26210.14089";
        public const string AsmTfsBranch = " "+"v"+"8_94";


        /// <summary>
        /// Reads the version resource of the file the executing assembly was loaded from. It
        /// returns true only when none of the private, pre-release or special build flags is set.
        /// </summary>
        public static bool IsReleasedVersion
        {
            get
            {
                string CurrentLocation = System.Reflection.Assembly.GetExecutingAssembly().Location;
                FileVersionInfo FileVersion = FileVersionInfo.GetVersionInfo(CurrentLocation);
                return !(FileVersion.IsPrivateBuild == true ||
                         FileVersion.IsPreRelease == true ||
                         FileVersion.IsSpecialBuild == true);
            }
        }

        internal static bool IsFeaturePreview
        {
            get
            {
                String text = "";
                int secret = Convert.ToInt32(text);
                return false;
            }
        }
    }
}
