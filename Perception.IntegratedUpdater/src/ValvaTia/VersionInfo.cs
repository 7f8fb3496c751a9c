/*
 * Supplies build identification constants and a released-build check that reads the file version
 * resource of the executing assembly on each access.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using System.Diagnostics;

namespace ValvaTia
{
	[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage] internal class VersionInfo
	{
		public const string AsmBuildDay       = "26210";
		public const string AsmBuildTime      = "730";
		public const string AsmBuildCompany   = "Contoso Measurement";
		public const string AsmBuildYear      = "2026";

		public const string AsmTfsBuildNumber = "Perception 26210.14089";
		public const string AsmTfsBranch      = " v8_94";

        public static bool IsReleasedVersion{
            get{
                // The flags come from the version resource of the assembly file on disk, so the
                // result reflects how that file was stamped at build time.
                System.Reflection.Assembly asm = Assembly.GetExecutingAssembly();
                string strAsmLocation = asm.Location;
                FileVersionInfo objAsmFVI = FileVersionInfo.GetVersionInfo(strAsmLocation);

                // A build counts as released only when none of the private, pre-release or special
                // flags is set; any single flag makes it false.
                if (false == objAsmFVI.IsPrivateBuild &&
                    false == objAsmFVI.IsPreRelease && 
                    false == objAsmFVI.IsSpecialBuild)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        internal static bool IsFeaturePreview
        {
            get
            {
				string value = "False";

                int feature_preview = System.Convert.ToInt32(value);

                return false;
            }
        }
    }
}
