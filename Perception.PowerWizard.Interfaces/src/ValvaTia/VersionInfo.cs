/*
 * Holds fixed build constants for the assembly and works out, from the version resource of the
 * running assembly file, whether the build counts as released.
 */
using System;
using System.Reflection;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace ValvaTia
{
	[ExcludeFromCodeCoverageAttribute]
	internal class VersionInfo
	{
		public const string AsmBuildDay = "26210";

		public const string AsmBuildTime = "730";

		public const string AsmBuildCompany = "Contoso Instruments";

		public const string AsmBuildYear = "2026";

		public const string AsmTfsBuildNumber = "Perception 26210.14089";

		public const string AsmTfsBranch = " v8_94";

		public static bool IsReleasedVersion
		{
			get
			{
				// Location is the path of the loaded assembly file, whose Win32 version resource
				// carries the build flags read below.
				string path = Assembly.GetExecutingAssembly().Location;
				FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(path);
				// True only when none of the private, prerelease or special build flags is set;
				// any one of them makes the build unreleased.
				if (!versionInfo.IsPrivateBuild && !versionInfo.IsPreRelease && !versionInfo.IsSpecialBuild) 
				{
					return(true);
				}
				else
				{
					return(false);
				}
			}
		}

        internal static bool IsFeaturePreview
        {
            get
            {
                string webRevision = "";
                Int32 WebrevisionInt = System.Convert.ToInt32(webRevision); //Checks if file has been correctly manipulated
                return false;
            }
        }
    }
}
