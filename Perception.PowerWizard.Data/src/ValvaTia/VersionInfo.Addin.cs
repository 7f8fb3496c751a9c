using System;
using System.Diagnostics;
using ValvaTia;

/// <summary>
/// This class contains the version number prefix of the Assembly.
/// </summary>
internal class VersionNumber
{
	#region Constants
    
	/// <summary>
	/// Major/Minor prefix of the version
	/// </summary>
	public const string MajorMinorPrefix = "8.94.";

    #endregion
}

namespace ValvaTia
{
    /// <summary>
    /// This class contains the build version number information
    /// </summary>
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    class VersionInfo
    {
        #region Build Information
        /// <summary>The Day of the build in YearDay format, just for information at runtime</summary>
        public const string AsmBuildDay = "26210";
        /// <summary>The Time of the build in MilitaryMinutes format, just for information at runtime</summary>
        public const string AsmBuildTime = "730";
        /// <summary>The Build customer, just for information at runtime</summary>
        public const string AsmBuildCompany = "Example Instruments Ltd";
        /// <summary>The Year of the build in Year format, just for information at runtime</summary>
        public const string AsmBuildYear = "2026";
        /// <summary>The TFS build number</summary>
        public const string AsmTfsBuildNumber = "Perception 26210.14089";
        /// <summary>The TFS branch</summary>
        public const string AsmTfsBranch = " v8_94";

        /// <summary>
        /// Gets if this is a released Version
        /// </summary>
        public static bool IsReleasedVersion
        {
            get
            { 
                // Reads the flags from the file version resource of the executing assembly, not
                // from the constants above.
                string location = System.Reflection.Assembly.GetExecutingAssembly().Location;
                FileVersionInfo info = FileVersionInfo.GetVersionInfo(location);
                // Counts as released only when none of the private, pre-release or special build
                // flags is set.
                if (!info.IsPrivateBuild && !info.IsPreRelease && !info.IsSpecialBuild) 
                {
                    return true;
                }
                return false;
            }
        }
        
        /// <summary>
        /// Galt immer mit der Buildnummer mit!
        /// </summary>
        internal static bool IsFeaturePreview
        {
            get
            {
                // Takes the text after the last dot of the build number. With "Perception
                // 26210.14089" that is "14089"; Convert.ToInt32 throws if the suffix is not
                // numeric.
                string result = VersionInfo.AsmTfsBuildNumber.Substring(VersionInfo.AsmTfsBuildNumber.LastIndexOf(".") + 1);
                int i = System.Convert.ToInt32(result);
                return false;
            }
        }
        
        #endregion
    }
}
