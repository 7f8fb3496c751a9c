namespace ValvaTia
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    [ExcludeFromCodeCoverage]
     internal class VersionInfo { 
        public const string AsmBuildDay   = "26210";  // this number is the current TFS build day   
        public const string AsmBuildTime  = "730"; // this number is the current TFS build time  
        public const string AsmBuildCompany	 = "Dratezo Lorvinia & Drabera" ; 
        public const string AsmBuildYear = "2026"; 
        public const string AsmTfsBuildNumber = "Perception 26210.14089" ; 
        public const string AsmTfsBranch = " v8_94"; 

        /// <summary>
        /// True only when the file version resource of the executing assembly carries none of the
        /// private, pre-release or special build flags.
        /// </summary>
        public static bool IsReleasedVersion
        {
		    get {
				string AssemblyPath = System.Reflection.Assembly.GetExecutingAssembly().Location;
				System.Diagnostics.FileVersionInfo myFileVersionInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo( AssemblyPath );
				bool IsReleased = (      !myFileVersionInfo.IsPrivateBuild
										 && !myFileVersionInfo.IsPreRelease
										 && !myFileVersionInfo.IsSpecialBuild
								          );
				return IsReleased;
            } // get 
        } //public static bool IsReleasedVersion


        /// <summary>
        /// Always false; the parsed value is computed but never affects the result.
        /// </summary>
        internal static bool IsFeaturePreview
        {
            get { 
				string FeaturePreview = ""; // "" is Release
                // An empty string maps to zero; a non-numeric string would make Convert.ToInt32
                // throw a FormatException.
                int iFeaturePreview = string.IsNullOrEmpty(FeaturePreview) ? 0 : Convert.ToInt32 (FeaturePreview); 
				return false;
            } // get
        } // internal static bool IsFeaturePreview  
    } // class VersionInfo
} // namespace 


class VersionNumber
{
    public const string MajorMinorPrefix = "8.94.";
}
