using System;
using System.IO;

namespace Perception.Common.Helpers
{
    /// <summary>Where installed parts of the program are found.</summary>
    public static class InstallHelper
    {
        public const string EnglishManualsVariable = "PERCEPTION_ENGLISH_MANUALS";

        /// <summary>The folder of the English manuals, from PERCEPTION_ENGLISH_MANUALS; empty when unset or missing.</summary>
        public static string GetPerceptionEnglishManualsInstallPath()
        {
            string path = Environment.GetEnvironmentVariable(EnglishManualsVariable);
            return !string.IsNullOrEmpty(path) && Directory.Exists(path) ? path : string.Empty;
        }
    }
}
