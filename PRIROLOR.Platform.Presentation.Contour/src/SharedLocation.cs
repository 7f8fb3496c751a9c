/*
 * Resolves the "Contour" subfolder of a machine-wide base directory, optionally creating it, and
 * returns the path only if the directory exists afterwards; on the listed exception types it
 * returns an empty string instead of throwing.
 */
using System;
using System.Configuration;
using System.IO;

namespace PRIROLOR.Platform.Presentation.Contour
{
    public static class SharedLocation
    {
        private const string Name = "Contour";

        /// <summary>
        /// Gets the directory.
        /// </summary>
        /// <param name="createIfNotExist">if set to <c>true</c> [create if not exist].</param>
        /// <returns></returns>
        public static string GetDirectory(bool createIfNotExist)
        {
            try
            {
                // The "CommonApplicationData" app setting overrides the default base folder, and
                // environment variables in either value are expanded on the next line.
                string baseDir = ConfigurationManager.AppSettings["CommonApplicationData"] ?? $"{Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)}\\Example Instruments\\Example Suite";
                string path = Path.Combine(Environment.ExpandEnvironmentVariables(baseDir), Name);

                if (!Directory.Exists(path) & createIfNotExist)
                {
                    Directory.CreateDirectory(path);
                }

                // The second check covers createIfNotExist being false, or a create call that did
                // not leave the directory in place.
                if (!Directory.Exists(path))
                {
                    return string.Empty;
                }

                return path;
            }
            catch (ArgumentException)
            {
                // Callers must therefore test the result for empty rather than catch.
                return string.Empty;
            }
            catch (PlatformNotSupportedException)
            {
                return string.Empty;
            }
            catch (IOException)
            {
                return string.Empty;
            }
            catch (UnauthorizedAccessException)
            {
                return string.Empty;
            }
        }
        
    }
}
