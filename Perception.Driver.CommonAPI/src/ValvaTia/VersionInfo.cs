/*
 * Holds build-stamp constants and decides whether the running build is a release by reading the
 * version flags of the assembly containing this code.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;

namespace ValvaTia
{
	[ExcludeFromCodeCoverage]
	class VersionInfo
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
				string assLocation = Assembly.GetExecutingAssembly().Location;
				FileVersionInfo fileInfo = FileVersionInfo.GetVersionInfo(assLocation);
				// True only when the file version resource sets none of the private, pre-release
				// or special build flags; any one of them marks the build as unreleased.
				if (!fileInfo.IsPrivateBuild && !fileInfo.IsPreRelease && !fileInfo.IsSpecialBuild)
					return true;
				else
					return false;
			}
		}

		internal static bool IsFeaturePreview
		{
			get
			{
				string s = "";
				int tmp = Convert.ToInt32(s);
				return false;
			}
		}
	}
}
