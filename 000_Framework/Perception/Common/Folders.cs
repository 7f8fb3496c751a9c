using System;
using System.IO;

namespace Perception.Common
{
    /// <summary>
    /// The program's data folders.
    /// </summary>
    public static class Folders
    {
        /// <summary>
        /// Where diagnostic logs go; created on first use.
        /// </summary>
        public static string Diagnostics
        {
            get
            {
                string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Perception", "Diagnostics");
                Directory.CreateDirectory(folder);
                return folder;
            }
        }
    }
}
