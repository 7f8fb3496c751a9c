using System;
using System.IO;
using System.Windows.Forms;

namespace Perception.Core.FileSystem
{
    /// <summary>The program's folders.</summary>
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

        /// <summary>Where diagnostics (logs, dumps) are written; made when first asked for.</summary>
        public static string Diagnostics
        {
            get
            {
                string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), Application.ProductName, "Diagnostics");
                Directory.CreateDirectory(folder);
                return folder;
            }
        }
    }
}
