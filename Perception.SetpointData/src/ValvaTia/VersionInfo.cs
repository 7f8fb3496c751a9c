using ValvaTia;

//------------------------------------------------------------------------------
// Project:AssemblyVersionInfo
// File:   AssemblyVersionInfo.cs
//
// VersionInfo - Defines a static reference to all build related version data
// 
// This file only defines an assembly-wide class with a default version specified.
// The build process creates a Bin\VersionInfo.cs during every build
// which will have the actual version data from the build.
//------------------------------------------------------------------------------

namespace ValvaTia
{
    using System;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Reflection;

    [ExcludeFromCodeCoverage]
    internal class VersionInfo
    {

        #region Public Fields

        // NOTE: Version and Build number are automatically given values by the build
        //       system and neither need to be explicitly assigned a value here.        
        public const string AsmBuildDay = "26210";
        public const string AsmBuildTime = "730";
        public const string AsmBuildCompany = "Example Instruments";
        public const string AsmBuildYear = "2026";
        /// <summary>
        /// Compile-time concatenation, so a change to AsmBuildDay also changes this value.
        /// </summary>
        public const string AsmTfsBuildNumber = "Perception " + AsmBuildDay + ".14089";
        public const string AsmTfsBranch = " v8_94";

        #endregion

        #region Public Properties

        /// <summary>
        /// True only when the file version resource of this assembly has none of the private,
        /// pre-release or special build flags set.
        /// </summary>
        public static bool IsReleasedVersion
        {
            get
            {
                string location = Assembly.GetExecutingAssembly().Location;
                FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(location);
                return (!fvi.IsPrivateBuild && !fvi.IsPreRelease && !fvi.IsSpecialBuild);
            }
        }

        internal static bool IsFeaturePreview
        {
            get
            {
                string isPreview = "";
                int iSPreview = Convert.ToInt32(isPreview);
                return false;
            }
        }

        #endregion                    
    }
}
