/*
 * Holds build identification constants and derives release status from the version resource of the
 * executing assembly file.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using ValvaTia;

internal class VersionNumber
{
	/// <summary>
	/// The prefix ends with a dot, so splitting it on '.' yields the major part, the minor part and
	/// an empty string.
	/// </summary>
	public const string MajorMinorPrefix = "8.94.";
}

namespace ValvaTia
{
	[ExcludeFromCodeCoverage]
	internal class VersionInfo
	{
		public const string AsmBuildDay = "26210";

		public const string AsmBuildTime = "730";

		public const string AsmBuildCompany = "Dratezo Lorvinia & Drabera";

		public const string AsmBuildYear = "2026";

		public const string AsmTfsBuildNumber = "Perception 26210.14089";

		public const string AsmTfsBranch = " v8_94";

		/// <summary>
		/// True only when the file version resource has none of the private, pre-release and
		/// special build flags set.
		/// </summary>
		public static bool IsReleasedVersion
		{
			get
			{
				string location = global::System.Reflection.Assembly.GetExecutingAssembly().Location;
				FileVersionInfo versionInfo = global::System.Diagnostics.FileVersionInfo.GetVersionInfo(location);
				if (!versionInfo.IsPrivateBuild && !versionInfo.IsPreRelease && !versionInfo.IsSpecialBuild)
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
				int num = global::System.Convert.ToInt32(VersionNumber.MajorMinorPrefix.Split('.')[1]) % 2;
				return false;
			}
		}
	}
}
