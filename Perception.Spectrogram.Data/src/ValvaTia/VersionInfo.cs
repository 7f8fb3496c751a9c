/// <summary>
/// Holds fixed build identification strings and, in VersionInfo, a runtime check that reads the
/// version resource of the executing assembly file.
/// </summary>
internal class VersionNumber
{
    public const string MajorMinorPrefix = "8.94.";
}

namespace ValvaTia
{
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    internal class VersionInfo
    {
        public const string AsmBuildDay = "26210";
        public const string AsmBuildTime = "730";
        public const string AsmBuildCompany = "Example Instruments";
        public const string AsmBuildYear = "2026";
        public const string AsmTfsBuildNumber = "Perception 26210.14089";
        public const string AsmTfsBranch = " v8_94";

        public static bool IsReleasedVersion
        {
            get
            {
                // Location is the file path of the loaded assembly, and GetVersionInfo reads that
                // file's version resource, including its build flags.
                string location = System.Reflection.Assembly.GetExecutingAssembly().Location;
                System.Diagnostics.FileVersionInfo fileVersionInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(location);
                // The build counts as released only when the private, pre-release and special
                // build flags are all clear; any one of them set gives false.
                if (!fileVersionInfo.IsPrivateBuild && !fileVersionInfo.IsPreRelease && !fileVersionInfo.IsSpecialBuild)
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
                string previewFlag = "";
                int previewValue = System.Convert.ToInt32(previewFlag);
                return false;
            }
        }
    }
}
