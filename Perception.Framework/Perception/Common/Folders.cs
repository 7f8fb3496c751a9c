using System;
using System.IO;
using System.Windows.Forms;

namespace Perception.Common
{
    /// <summary>
    /// The program's data folders.
    /// </summary>
    public static class Folders
    {
        /// <summary>The program's folder for all users (recovery files, ...); made when first asked for.</summary>
        public static string CommonApplicationData
        {
            get
            {
                string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), Application.ProductName);
                try
                {
                    Directory.CreateDirectory(folder);
                }
                catch (UnauthorizedAccessException)
                {
                    folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), Application.ProductName);
                    Directory.CreateDirectory(folder);
                }
                return folder;
            }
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
        /// Where diagnostic logs go (the folder the cloud upload tool uploads as diagnostics data); created on first use.
        /// </summary>
        public static string Diagnostics
        {
            get
            {
                string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), Application.CompanyName, "Perception", "Diagnostics");
                Directory.CreateDirectory(folder);
                return folder;
            }
        }
    }
}
