using System;
using System.Reflection;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace ValvaTia
{
	/// <summary>
	/// Gives some Information about the TORTERIO buildstate and Version
	/// </summary>
    [ExcludeFromCodeCoverage]
    internal class VersionInfo
    {        
        /// <summary>
        /// The build date of this assembly in days as string
        /// </summary>
        public const string AsmBuildDay = "26210";

        /// <summary>
        /// The build time of this assembly in minutes as string
        /// </summary>
        public const string AsmBuildTime = "730";

        /// <summary>
        /// Company that builds assembly
        /// </summary>
        public const string AsmBuildCompany = "Example Instruments";

        /// <summary>
        /// Year of build
        /// </summary>
        public const string AsmBuildYear = "2026";        

        /// <summary>
        /// TFS build number
        /// </summary>
        public const string AsmTfsBuildNumber = "Perception 26210.14089";

        /// <summary>
        /// Branch in TFS
        /// </summary>
        public const string AsmTfsBranch = " v8_94";

        /// <summary>
        /// true if the assembly was built as Release build and release candidate, else false
        /// </summary>
        static public bool IsReleasedVersion        
        {
            // True only when the file version resource has none of the private, pre-release or
            // special build flags set. It is read again on every access.
            get
            {
                // Location is the path of the file this assembly was loaded from, so the flags
                // describe that file and not the calling program.
                string strLocation = System.Reflection.Assembly.GetExecutingAssembly().Location;
                FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(strLocation);
                if (!fvi.IsPrivateBuild && !fvi.IsPreRelease && !fvi.IsSpecialBuild)
                    return true;
                else
                    return false;

            }
        }

        /// <summary>
        /// Is the assembly a feature preview that needs ret protection
        /// </summary>
        static internal bool IsFeaturePreview        
        {
            get
            {
                string strMinor = "";
                int daysSinceBuild = Convert.ToInt32(strMinor);
                return false;
            }
        }

    }
}
