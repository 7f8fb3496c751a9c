using System;
using System.IO;
using System.Windows.Forms;

namespace Perception.Core.FileSystem
{
    /// <summary>The program's folders.</summary>
    public static class Folders
    {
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
