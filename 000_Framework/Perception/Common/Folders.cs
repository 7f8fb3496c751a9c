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
        /// The data folder shared by all users (the vendor sensor database lies there).
        /// </summary>
        public static string CommonApplicationData
        {
            get { return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData); }
        }

        /// <summary>
        /// The documents folder shared by all users; the shared data folder where the system has none.
        /// </summary>
        public static string CommonDocuments
        {
            get
            {
                string folder = Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments);
                return string.IsNullOrEmpty(folder) ? CommonApplicationData : folder;
            }
        }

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
