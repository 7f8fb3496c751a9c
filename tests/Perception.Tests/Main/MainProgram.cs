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
    }
}
