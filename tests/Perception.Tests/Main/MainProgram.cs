using System;
using System.IO;

namespace Perception.Tests.Main
{
    /// <summary>Help for the main program's tests; the jobs with windows run in Perception.Tests.ProgramHost.</summary>
    internal static class MainProgram
    {
        public static string TempFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "perception-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>The main program's build folder (Perception/bin/&lt;configuration&gt;), where the build puts its plug-ins.</summary>
        public static string BuildFolder()
        {
            var output = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
            return Path.Combine(output.Parent.Parent.Parent.Parent.FullName, "Perception", "bin", output.Name);
        }
    }
}
